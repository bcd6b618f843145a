/*
 * Drives a depth sounder display. Each Act reads the localized decimal separator, then maps the
 * water depth to a share between minGraphicPerCent and maxGraphicPerCent. That share sets the
 * ground graphic's y scale and slides the depth label between two limit labels. Depth and draught
 * are then written as text in metres. Shallower water gives a larger share, so the ground grows
 * and the depth label rises toward the upper limit label.
 */
using UnityEngine;

public class Sonar : RTComponent {

    public float maxWaterDepth = 30f;

    public DraughtControl draught = null;

    public WaterDepthControl waterDepth = null;

    public UILabel waterDepthLabel = null;

    public UILabel upperLimitwaterDepthLabel = null;

    public UILabel lowerLimitwaterDepthLabel = null;

    public UILabel draughtLabel = null;

    public UIWidget ground = null;

    public float minScale;

    private KGFUILocalize Loca = null;

    public int digits = 2;
    private string seperator = "NoLoca";
    public float maxScale = 1;

    public float minGraphicPerCent = 0.1f;

    public float maxGraphicPerCent = 1;

    /// <summary>
    /// Vertical world distance between the two limit labels, measured again in every SetWaterDepth
    /// so the current label positions are used.
    /// </summary>
    private float yDifferenceLabel;

    public float cap = 50;
    protected override void Init() {
        base.Init();
        Loca  = transform.GetComponent<KGFUILocalize>();
        if (upperLimitwaterDepthLabel && lowerLimitwaterDepthLabel) {
            yDifferenceLabel = upperLimitwaterDepthLabel.transform.position.y - lowerLimitwaterDepthLabel.transform.position.y;
        }
    }
    void SetWaterDepth() {
        if (waterDepth) {
            float graphicValueAsPerCent = 0;
            float value = (float)Ref.get<WaterDepthControl>(waterDepth).GetValue();
            value = Mathf.Abs(value);
            // Depths beyond maxWaterDepth give 0 here, which the clamp below raises to
            // minGraphicPerCent.
            if (value > maxWaterDepth) {
                graphicValueAsPerCent = 0;
            } else {
                // For example, a depth of 6 with the default 30 gives 1 - 0.2 = 0.8.
                graphicValueAsPerCent = 1 - value / maxWaterDepth;
            }
            
            // The share is clamped into the minimum-to-maximum range, 0.1 to 1 with the defaults.
            graphicValueAsPerCent = graphicValueAsPerCent < minGraphicPerCent ? minGraphicPerCent : graphicValueAsPerCent;
            graphicValueAsPerCent = graphicValueAsPerCent > maxGraphicPerCent ? maxGraphicPerCent : graphicValueAsPerCent;

            if (waterDepthLabel && upperLimitwaterDepthLabel && lowerLimitwaterDepthLabel) {
                
                // With the defaults 0.1 and 1, a share of 0.8 gives about 0.78 of the gap between
                // the limit labels.
                float deltaPercent =  (graphicValueAsPerCent - minGraphicPerCent) / (maxGraphicPerCent - minGraphicPerCent);



                yDifferenceLabel = upperLimitwaterDepthLabel.transform.position.y - lowerLimitwaterDepthLabel.transform.position.y;
                // The label takes the lower label's x and z and moves up from it by that fraction
                // of the gap.
                waterDepthLabel.transform.position = new Vector3(lowerLimitwaterDepthLabel.transform.position.x, lowerLimitwaterDepthLabel.transform.position.y  + yDifferenceLabel * deltaPercent , lowerLimitwaterDepthLabel.transform.position.z);
            }
            if (ground) {
                // The y scale goes from minScale to maxScale with the share; with minScale 0 and
                // maxScale 1, a share of 0.8 gives 0.8.
                ground.transform.localScale = new Vector3(ground.transform.localScale.x, minScale + (maxScale - minScale) * graphicValueAsPerCent, ground.transform.localScale.z);
            }
            if (waterDepthLabel) {
                // The depth is shown as a magnitude; values at or above cap get the fixed text.
                if (value < cap) {
                    waterDepthLabel.text = Util.GetFloatToString(value,digits, seperator) + " m";
                } else {
                    waterDepthLabel.text = ">50 m";
                }
            }
           
        }
    }

    void SetDraught() {
        if (draught) {
            float value = (float)Ref.get<DraughtControl>(draught).GetValue();
            // Draught is also shown as a magnitude, so a negative reading appears positive.
            value = Mathf.Abs(value);
            if (draughtLabel) {
                draughtLabel.text = Util.GetFloatToString(value, digits, seperator) + " m";
            }
        }
    }

    protected override void Act() {
        base.Act();
        seperator = Loca.Localize();
        SetWaterDepth();
        SetDraught();
    }
}
