using UnityEngine;

/// <summary>
/// Timed trigger: once time seconds of game time have passed after StartTimer, it runs its child
/// commands; with repeat set it starts counting again, otherwise it stops until the next StartTimer.
/// </summary>
public class TriggerTime : RTTrigger
{
	public float time = 1.0f;
	public bool repeat = false;

	[System.NonSerialized]
	private bool running;
	[System.NonSerialized]
	private float startTime;

	/// <summary>
	/// Starting a running timer starts it again from now.
	/// </summary>
	public void StartTimer()
	{
		EnsureInitialized();
		running = true;
		startTime = Time.time;
	}

	/// <summary>
	/// Commands already started by the timer keep running.
	/// </summary>
	public void StopTimer()
	{
		running = false;
	}

	protected override void Act()
	{
		base.Act();

		if (!running)
			return;
		if (Time.time - startTime < time)
			return;

		// A repeating timer counts on from the planned time, so late frames do not add up.
		if (repeat)
			startTime += time;
		else
			running = false;

		Execute();
	}
}
