/*
 * Each Act fills a set of status labels from controls: draught, water depth, speed, heading and
 * wind power. Each value is formatted by Util.GetFloatToString with its own digit count and the
 * decimal separator from the sibling KGFUILocalize. Any label left unassigned is skipped. Heading
 * also needs a map target, and wind needs a Wind instance. Init must find the KGFUILocalize, since
 * Act calls it without a check.
 */
using UnityEngine;

public class InfoBox : RTComponent {
    public UILabel draughtLabel = null;
    public DraughtControl draughtControl = null;

    public UILabel waterDepthLabel = null;
    public WaterDepthControl waterDepthControl = null;
    private KGFUILocalize Loca = null;

    public UILabel velocityLabel = null;
    public VelocityControl velocityControl = null;

    public UILabel directionLabel = null;
    public KGFMapSystem mapSystem = null;

    public int digitsDraught = 2;
    public int digitsWaterDepth = 2;
    public float cap = 50;
    private string seperator = "NoLoca";

    public int digitsVelocity = 2;
    public float maxShowVelocity = 32;

    public int digitsDirection = 0;

    public UILabel windPowerLabel = null;

    public int digitsWindPower = 2;
    protected override void Init() {
        base.Init();
        Loca = transform.GetComponent<KGFUILocalize>();
    }
    protected override void Act() {
        base.Act();
        // Read again on every Act, so a change of the localized separator shows on the next
        // update.
        seperator = Loca.Localize();
        if (draughtLabel) {
            draughtLabel.text = Util.GetFloatToString(Mathf.Abs(draughtControl.Value), digitsDraught, seperator) + " m";
        }

        if (waterDepthLabel) {
            // Depths equal to or above cap get the fixed text; with the default cap that starts at
            // 50.
            if (waterDepthControl.Value < cap) {
                waterDepthLabel.text = Util.GetFloatToString(waterDepthControl.Value, digitsWaterDepth, seperator) + " m";
            } else {
                waterDepthLabel.text = ">50 m";
            }
        }
        if (velocityLabel) {
            // Speed is shown as a share of maxVelocity scaled to maxShowVelocity. For example, 10
            // of 20 knots gives 0.5, which shows as 16 kn at the default 32. Reverse speed shows
            // as positive, and ratios above 1 stop at 32.
            float vel = Mathf.Abs(velocityControl.velocityKnots / velocityControl.maxVelocity);
            vel = Mathf.Clamp01(vel);
            velocityLabel.text = Util.GetFloatToString(vel * maxShowVelocity, digitsVelocity, seperator) + " kn";
        }
        if (directionLabel && mapSystem.GetItsTargetTransform() != null) {
            // Unity reports eulerAngles.y in the range 0 to 360, so the target's heading is shown
            // in degrees within that range.
            directionLabel.text = Util.GetFloatToString(Mathf.Abs(mapSystem.GetItsTargetTransform().eulerAngles.y), digitsDirection, seperator) + " Grad";
        }
        if (windPowerLabel && Wind.Instance != null) {
            windPowerLabel.text = Util.GetFloatToString(Mathf.Abs(Wind.Instance.power), digitsWindPower, seperator) + " kn";
        }
    }
}
