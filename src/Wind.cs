using UnityEngine;

/// <summary>
/// The wind of the scene: it blows along the object's forward axis with power knots. Instance
/// points at the most recently enabled wind.
/// </summary>
public class Wind : RTBase
{
	public static Wind Instance;

	public float power = 1.0f;

	void OnEnable()
	{
		Instance = this;
	}

	/// <summary>
	/// Only the current wind clears Instance, so disabling an older one leaves the newer one.
	/// </summary>
	void OnDisable()
	{
		if (Instance == this)
			Instance = null;
	}

	/// <summary>
	/// The rotation of the wind object; identity when there is no wind.
	/// </summary>
	public static Quaternion getWindRotation()
	{
		if (Instance)
			return Instance.transform.rotation;
		return Quaternion.identity;
	}
}
