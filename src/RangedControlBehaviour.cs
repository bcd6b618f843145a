using UnityEngine;

/// <summary>
/// The value range of the control on the same object; controls without one are taken to be -1..1.
/// </summary>
public class RangedControlBehaviour : ControlBehaviour
{
	public Range range = new Range(-1.0f, 1.0f);
}
