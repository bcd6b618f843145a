using UnityEngine;

/// <summary>
/// Destroys its object once its age, the game time since it started, has passed lifetime seconds.
/// lifetime may be changed while the object lives.
/// </summary>
public class Lifecycle : RTComponent
{
	public float lifetime;

	[System.NonSerialized]
	private float startTime;

	protected override void Init()
	{
		base.Init();
		startTime = Time.time;
	}

	/// <summary>
	/// Asking before the component has started starts it, so the age is 0 then.
	/// </summary>
	public float GetAge()
	{
		EnsureInitialized();
		return Time.time - startTime;
	}

	protected override void Act()
	{
		base.Act();
		if (GetAge() > lifetime)
			Destroy(gameObject);
	}
}
