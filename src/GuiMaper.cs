/*
 * Each Act refreshes two dial displays. The velocity label shows velocity.length rounded to a
 * whole number. The compass graphic keeps its x and y angles while its z angle is set to
 * compass.Value.
 */
using UnityEngine;

public class GuiMaper : RTComponent {
    public VelocityControl velocity = null;
    public DraughtControl draught = null;
    public DriftControl drift = null;
    public WindControl wind = null;
    public RudderControl rudder = null;
    public ThrusterControl thrust = null;
    public WaterDepthControl waterDepth = null;
    public CompassControl compass = null;

    public UILabel velocityLabel = null;
    public UIWidget compassGraphic = null;

    void UpdateVelocity() {
        // Mathf.RoundToInt sends halves to the even neighbour, so 2.5 shows as 2 and 3.5 shows as
        // 4.
        velocityLabel.text = Mathf.RoundToInt(velocity.length).ToString();
    }

    void UpdateDraught() {
  
    }

    void UpdateCompass() {
        compassGraphic.transform.eulerAngles = new Vector3(compassGraphic.transform.eulerAngles.x, compassGraphic.transform.eulerAngles.y, compass.Value);
    }

    protected override void Act() {
        base.Act();
        UpdateVelocity();        
        UpdateCompass();
    }
}
