using UnityEngine;

/// <summary>
/// Throws the end of its rope to a connection point and takes it back. The throwing mode and the
/// tow hotspot are shared by all throwers: in the Throw mode the rope's end is tied at the point,
/// in the Tow mode it is left free and the tow hotspot's object hangs at it, so the ship tows it.
/// </summary>
public class ThrowController : RTComponent
{
	public enum ThrowingMode
	{
		Throw,
		Tow
	}

	private static ThrowingMode currentMode = ThrowingMode.Throw;
	private static TowHotspot towHotspot;

	public QuickRope2 rope;

	/// <summary>
	/// The object hanging at the rope's end since Connect, if any.
	/// </summary>
	private GameObject towed;

	public static void ChangeCurrentMode(ThrowingMode mode)
	{
		currentMode = mode;
	}

	public static ThrowingMode GetThrowingMode()
	{
		return currentMode;
	}

	public static void SetTowHotspot(TowHotspot hotspot)
	{
		towHotspot = hotspot;
	}

	/// <summary>
	/// The rope is laid from the thrower to point, its end there.
	/// </summary>
	public void Connect(Vector3 point)
	{
		DependsOn(rope);
		QuickRope2 r = Ref.get<QuickRope2>(rope);
		Release(r);
		r.FreeFallMode = false;
		r.ropeEnd.rigidbody.isKinematic = true;
		r.ropeEnd.transform.position = point;
		r.ApplyRopeSettings();
		TowHotspot hotspot = Ref.get<TowHotspot>(towHotspot);
		if (currentMode == ThrowingMode.Tow && hotspot)
		{
			r.ropeEnd.rigidbody.isKinematic = false;
			towed = hotspot.gameObject;
			r.AttachObject(towed, r.GetJoints().Count - 1, false);
		}
	}

	/// <summary>
	/// Lets go of the rope's end and of what hangs at it.
	/// </summary>
	public void Detache()
	{
		DependsOn(rope);
		QuickRope2 r = Ref.get<QuickRope2>(rope);
		Release(r);
		r.ropeEnd.rigidbody.isKinematic = false;
	}

	/// <summary>
	/// Takes the rope back at once: its end waits one unit above the thrower.
	/// </summary>
	public void ImmediateReload()
	{
		DependsOn(rope);
		QuickRope2 r = Ref.get<QuickRope2>(rope);
		Release(r);
		r.ropeEnd.rigidbody.isKinematic = true;
		r.ropeEnd.transform.position = r.transform.position + Vector3.up;
		r.FreeFallMode = false;
		r.ApplyRopeSettings();
	}

	private void Release(QuickRope2 r)
	{
		if (towed)
			r.DetachObject(towed);
		towed = null;
	}
}
