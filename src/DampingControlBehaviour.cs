using UnityEngine;

/** Built-in Behaviour types for the control system. */
[ExecuteInEditMode]
public class DampingControlBehaviour : ControlBehaviour
{
    /** The damping Factor. */
    public float dampingFactor;
    /** The target control where the target value is stored. */
	public Control targetControl;

    /** The damping periods. This is stored uinternally as dampingFactor. */
    public float dampingPeriods
    {
        // The two values are linked by factor = 2/(1+periods). For example, 3 periods gives 0.5
        // and 0 periods gives 2. A factor of 0 makes the getter return infinity.
        get { return 2.0f / dampingFactor - 1.0f; }
        set { dampingFactor = 2.0f / (1.0f + value); }
    }

	protected override void Init()
	{
		base.Init();
		Control control = GetControlledObject().GetComponent<Control>();
		if (control)
		{
			if (!targetControl)
			{
					// Finds or creates a child holding a Control of the same concrete type as the
					// controlled one, so Blend and SetValue work between matching types.
					// ResetTarget then makes the target equal to the current value, so nothing
					// moves at first.
					GameObject dampingTarget = needChildByName("DampingTarget");
					targetControl = RTBase.NeedComponent(control.GetType(), dampingTarget) as Control;
					ResetTarget();
			}
		}
	}

    void Damp(float weight)
    {
        // The blend weight is clamped to [0,1]. With factor 2 and a frame time of 0.02, t is 0.04,
        // so the value moves 4% of the way toward the target. A product of 1 or more snaps
        // straight to the target.
        float t = Mathf.Clamp01(dampingFactor * weight);
        Control control = GetControlledObject().GetComponent<Control>();
        control.Blend(control, targetControl, t);
    }
    public override void Behave (GameObject controlledObject)
    {
		base.Behave(controlledObject);
        Damp(Time.deltaTime);
    }


	/** Set the target value for this control without damping, so the target value and the control value are the same. */
    public void FixDamping()
    {
		Control control = GetControlledObject().GetComponent<Control>();
		control.SetValue(targetControl);
    }

	/** Resets the target value, so the controlled element will not move at all. */
	public void ResetTarget()
	{
		Control control = GetControlledObject().GetComponent<Control>();
		targetControl.SetValue(control);
	}

    /** Set the new target value with weight 1 */
    public void AddTargetValue<T>(T value)
    {
        AddTargetValue<T>(value, 1.0f);
    }
    /** Set the new target value. weight gives the weight of this change. */
    public void AddTargetValue<T>(T value, float weight)
    {
        // The target is set before damping, so the given weight applies to the new target at once.
        targetControl.SetValue(value);
        Damp(weight);
    }
}
