/*
 * Stores one float control value; the Value setter goes through Control.SetValue, which converts
 * input with Convert.ToSingle and raises the change events.
 */
using System;
using UnityEngine;

public class FloatControl : Control
{
	[SerializeField]
	private float _value;

	public float Value
	{
		get { return _value; }
		set { SetValue(value); }
	}

	public override object GetValue()
	{
		return _value;
	}

	public override void Blend(Control from, Control to, float t)
	{
		// Mathf.Lerp clamps t, so blending from 0 to 10 at t = 1.5 gives 10.
		SetValue(Mathf.Lerp((float)from.GetValue(), (float)to.GetValue(), t));
	}

	protected override object ConvertValue(object value)
	{
		return Convert.ToSingle(value);
	}

	protected override void StoreValue(object value)
	{
		_value = (float)value;
	}
}
