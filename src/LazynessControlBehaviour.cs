using UnityEngine;

[ExecuteInEditMode]
public class LazynessControlBehaviour : ControlBehaviour
{
    /** The damping Factor. */
    public float dampingFactor = 1.0f;
    /** The target control where the target value is stored. */
	public Control targetControl;

    /** The damping periods. This is stored uinternally as dampingFactor. */
    public float dampingPeriods
    {
        // Same relation as the damping behaviour: factor = 2/(1+periods). The default factor of 1
        // corresponds to 1 period.
        get { return 2.0f / dampingFactor - 1.0f; }
        set { dampingFactor = 2.0f / (1.0f + value); }
    }

	protected override void Enable()
	{
		base.Enable();
		Control control = GetControlledObject().GetComponent<Control>();
		if (control)
		{
            // Enable subscribes the handler and Disable removes it, so it is subscribed once.
            control.ValueChangingEvent += new Control.ValueChangingEventHandler(ValueChanging);
			if (!targetControl)
			{
					// The target lives on a child named LazynessTarget, holding a Control of the
					// same concrete type as the controlled one.
					GameObject dampingTarget = needChildByName("LazynessTarget");
					targetControl = RTBase.NeedComponent(control.GetType(), dampingTarget) as Control;
					ResetTarget();
			}
		}
	}

    protected override void Disable()
    {
		base.Disable();
		Control control = GetControlledObject().GetComponent<Control>();
		if (control)
		{

            control.ValueChangingEvent -= new Control.ValueChangingEventHandler(ValueChanging);
		}
    }

    private bool currentlyDamping = false;
    /// <summary>
    /// Intercepts outside changes: the new value goes to the target, and in play mode the control
    /// keeps its old value, so changes reach it only gradually through Damp. In edit mode the
    /// change applies directly.
    /// </summary>
    void ValueChanging(Control control, object oldValue, ref object newValue)
    {
        // During this behaviour's own Blend or SetValue calls, the flag lets the write through.
        // Without it, Damp's own write would be redirected to the target and the control would
        // never move.
        if(currentlyDamping){
            return;
        }
        targetControl.SetValue(newValue);
        //DONT IN EDITMODE
        if(Application.isPlaying){
            newValue = oldValue;
        }

    }
    void Damp(float weight)
    {
        // The weight is clamped to [0,1]. With factor 1 and a frame time of 0.02, each frame
        // covers 2% of the remaining distance.
        float t = Mathf.Clamp01(dampingFactor * weight);
        Control control = GetControlledObject().GetComponent<Control>();
        if (control)
        {

            // The flag is raised only around Blend, so the change handler accepts this write
            // instead of redirecting it.
            currentlyDamping = true;
            control.Blend(control, targetControl, t);
            currentlyDamping = false;
        }
    }
    public override void Behave (GameObject controlledObject)
    {
		base.Behave(controlledObject);
        Damp(Time.deltaTime);
    }


	/** Set the target value for this control without damping, so the target value and the control value are the same. */
    public void FixDamping()
    {
        // The flag is raised so the handler lets the direct copy from the target reach the
        // control.
        currentlyDamping = true;
		Control control = GetControlledObject().GetComponent<Control>();
		control.SetValue(targetControl);
        currentlyDamping = false;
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
        // The target is set directly on targetControl and then damped immediately with the given
        // weight.
        targetControl.SetValue(value);
        Damp(weight);
    }
}
