/*
 * A Control holding a serialized bool. Writes to Value go through the base SetValue, and Blend
 * switches between two controls.
 */
using System;
using UnityEngine;

public class BoolControl : Control
{
	[SerializeField]
	private bool _value;

	public bool Value
	{
		get { return _value; }
		set { SetValue(value); }
	}

	public override object GetValue()
	{
		return _value;
	}

	/// <summary>
	/// Switches from the first value to the second halfway.
	/// </summary>
	public override void Blend(Control from, Control to, float t)
	{
		// At t of exactly 0.5, the value already comes from the second control.
		SetValue(t < 0.5f ? from.GetValue() : to.GetValue());
	}

	protected override object ConvertValue(object value)
	{
		// Convert.ToBoolean gives false for null, true for any nonzero number, and parses
		// "true"/"false" case-insensitively. Other strings throw FormatException.
		return Convert.ToBoolean(value);
	}

	protected override void StoreValue(object value)
	{
		_value = (bool)value;
	}
}
