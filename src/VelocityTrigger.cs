/*
 * Compares a VelocityControl's speed in knots with a threshold on every Act, running OnTooFast
 * when above it or OnTooSlow when below it. Init creates each event only when its flag is set, so
 * a flag switched on after Init has no event to run.
 */
using UnityEngine;

public class VelocityTrigger : RTTrigger
{
    public string tagFilter = string.Empty;
    public GameObject[] objectFilter;
    public float velocityKnots = 10f;
    public bool triggerOnTooFast = true;
    public bool triggerOnTooSlow = false;
    public VelocityControl velocityControl;

    [System.NonSerialized] // avoid doubling Output Event in inspector
    public RTEvent OnTooFast = null;

    [System.NonSerialized] // avoid doubling Output Event in inspector
    public RTEvent OnTooSlow = null;

    protected override void Init()
    {
        base.Init();

        if (triggerOnTooFast)
            OnTooFast = NeedEvent("OnTooFast");

        if (triggerOnTooSlow)
            OnTooSlow = NeedEvent("OnTooSlow");
    }

    protected override void Act()
    {
        base.Act();

        VelocityControl control = Ref.get(velocityControl);

        // Fires on every Act while the speed is over the limit, not only when it first crosses it;
        // a speed exactly equal to velocityKnots fires neither event.
        if (triggerOnTooFast && control.velocityKnots > velocityKnots)
        {
            Execute(OnTooFast, new Context());
        }

        if (triggerOnTooSlow && control.velocityKnots < velocityKnots)
        {
            Execute(OnTooSlow, new Context());
        }
    }
}
