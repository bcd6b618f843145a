/*
 * Each Act turns the wind object about y to the wind control's value plus the y angle it had at
 * Init, keeping its x and z angles.
 */
using UnityEngine;

public class WindGUI : RTComponent {
    public GameObject wind = null;
    public WindControl windControl = null;

    private float original = 0;
    protected override void Init() {
        base.Init();
        // The initial angle is kept as an offset, so a value of 0 leaves the object at its
        // starting rotation.
        original = wind.transform.localEulerAngles.y;
    }
    void SetCompass() {
        WindControl wc = Ref.get<WindControl>(windControl);
        wind.transform.localEulerAngles = new Vector3(wind.transform.localEulerAngles.x, (float)wc.GetValue() + original, wind.transform.localEulerAngles.z);
    }
    protected override void Act() {
        base.Act();
        SetCompass();
    }
}
