/*
 * Sets the compass object's local yaw to the CompassControl value plus the yaw it had at Init, on
 * every Act tick.
 */
using UnityEngine;

public class Compass : RTComponent
{
    public GameObject compass;
    public CompassControl compassControl;

    private float original;

    protected override void Init()
    {
        base.Init();
        this.original = this.compass.transform.localEulerAngles.y;
    }
    
    private void SetCompass()
    {
        CompassControl cc = Ref.get(this.compassControl);
        // Example: a starting yaw of 90 and a control value of 30 give a yaw of 120; the x and z
        // angles stay as they are.
        this.compass.transform.localEulerAngles = new Vector3(this.compass.transform.localEulerAngles.x, (float)cc.GetValue() + original, this.compass.transform.localEulerAngles.z);
    }

    protected override void Act()
    {
        base.Act();
        SetCompass();
    }
}
