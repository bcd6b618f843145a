/*
 * Sets the drift indicator's local yaw to the DriftControl value plus the yaw captured at Init, on
 * each Act tick, keeping its x and z angles.
 */
using UnityEngine;

public class DriftGUI : RTComponent
{
    public GameObject drift;
    public DriftControl driftControl;

    private float original;

    protected override void Init()
    {
        base.Init();
        // Captured once, so the control value rotates the indicator relative to its authored yaw
        // rather than relative to zero.
        this.original = this.drift.transform.localEulerAngles.y;
    }

    private void SetCompass()
    {
        DriftControl cc = Ref.get(this.driftControl);
        this.drift.transform.localEulerAngles = new Vector3(this.drift.transform.localEulerAngles.x, (float)cc.GetValue() + original, this.drift.transform.localEulerAngles.z);
    }

    protected override void Act()
    {
        base.Act();
        SetCompass();
    }
}
