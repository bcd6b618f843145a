/*
 * Each Act, if a rudder is assigned, turns the arrow about z by the rudder value times maxAngle.
 * It also writes that angle, with the localized decimal separator, to the label if one is set.
 * Init must find the sibling KGFUILocalize, because Act uses it without a check.
 */
using UnityEngine;

public class RudderGUI : RTComponent {


    public RudderControl rudder = null;
    public GameObject displayArrow = null;
    public UILabel label = null;
    private KGFUILocalize Loca = null;
    public float maxAngle = 30f;

    public int digits = 1;
    private string seperator = "NoLoca";
    protected override void Init() {
        base.Init();
        Loca = transform.GetComponent<KGFUILocalize>();
    }
    protected override void Act() {
        base.Act();

        if (rudder) {
            seperator = Loca.Localize();
            float value = (float)Ref.get<RudderControl>(rudder).GetValue() * maxAngle;
            // Angles under one degree either way show as 0; for example, a rudder value of 0.02
            // times 30 gives 0.6, shown as 0.
            if (Mathf.Abs(value) < 1) {
                value = 0;
            }

            displayArrow.transform.eulerAngles = new Vector3(displayArrow.transform.eulerAngles.x, displayArrow.transform.eulerAngles.y, value);
            if (label) {
                label.text = Util.GetFloatToString(value , digits, seperator) + "°";
            }
        }
    }

}
