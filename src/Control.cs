using UnityEngine;

/// <summary>
/// Base of the control-value system: one typed value per component. Setting it raises
/// ValueChangingEvent, whose handlers may replace the new value, then ValueChangedEvent when the
/// value changed.
/// </summary>
public class Control : RTComponent
{
	public delegate void ValueChangedEventHandler(Control control, object oldValue, object newValue);
	public delegate void ValueChangingEventHandler(Control control, object oldValue, ref object newValue);

	public event ValueChangedEventHandler ValueChangedEvent;
	public event ValueChangingEventHandler ValueChangingEvent;

	public virtual object GetValue()
	{
		return null;
	}

	/// <summary>
	/// Takes a boxed value, or another Control whose value is copied.
	/// </summary>
	public virtual void SetValue(object value)
	{
		var other = value as Control;
		if (other)
			value = other.GetValue();
		object oldValue = GetValue();
		value = ConvertValue(value);
		if (ValueChangingEvent != null)
			ValueChangingEvent(this, oldValue, ref value);
		StoreValue(value);
		if (ValueChangedEvent != null && !Equals(oldValue, value))
			ValueChangedEvent(this, oldValue, value);
	}

	/// <summary>
	/// Sets this control to the value between from and to at t (0..1).
	/// </summary>
	public virtual void Blend(Control from, Control to, float t)
	{
	}

	protected virtual object ConvertValue(object value)
	{
		return value;
	}

	protected virtual void StoreValue(object value)
	{
	}
}
