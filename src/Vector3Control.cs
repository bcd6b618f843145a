/*
 * A Control whose value is a Vector3: Value and Blend write through SetValue, while StoreValue
 * fills the serialized field that GetValue and length read.
 */
using UnityEngine;

public class Vector3Control : Control
{
	[SerializeField]
	private Vector3 _value;

	public Vector3 Value
	{
		get { return _value; }
		set { SetValue(value); }
	}

	/// <summary>
	/// The magnitude of the value.
	/// </summary>
	public float length
	{
		get { return _value.magnitude; }
	}

	public override object GetValue()
	{
		return _value;
	}

	public override void Blend(Control from, Control to, float t)
	{
		// Lerp clamps t to 0..1, so t 0.5 gives the midpoint; both controls must hold Vector3
		// values, or the casts throw.
		SetValue(Vector3.Lerp((Vector3)from.GetValue(), (Vector3)to.GetValue(), t));
	}

	protected override void StoreValue(object value)
	{
		_value = (Vector3)value;
	}
}
