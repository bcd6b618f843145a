// Stand-in for the Animator timeline package's AnimatorTimeline: a player for named takes that
// plays one take at a time in game time until the take's length has passed, or for ever when
// looping. The takes' animation tracks are not part of the stand-in; their lengths are set with
// SetTakeLength (stand-in only; 1 s unless set).
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays the scene's timeline takes by name.
/// </summary>
public static class AnimatorTimeline
{
	/// <summary>
	/// Length of a take whose length was not set (stand-in only).
	/// </summary>
	public static float defaultTakeLength = 1f;

	private static Dictionary<string, float> takeLengths = new Dictionary<string, float>();
	private static string take;
	private static bool loop;
	private static bool started;
	private static bool paused;
	private static float playedBeforePause;
	private static float resumedAt;

	/// <summary>
	/// Sets the length of a take in seconds (stand-in only).
	/// </summary>
	public static void SetTakeLength(string takeName, float seconds)
	{
		takeLengths[takeName] = seconds;
	}

	/// <summary>
	/// The take that was played last (stand-in only).
	/// </summary>
	public static string currentTake
	{
		get { return take; }
	}

	/// <summary>
	/// True while a take plays: not paused, not stopped and, unless looping, not past its length.
	/// </summary>
	public static bool isPlaying
	{
		get
		{
			if (!started || paused)
			{
				return false;
			}
			return loop || Played() < Length(take);
		}
	}

	/// <summary>
	/// Plays a take from its start, replacing the one playing.
	/// </summary>
	public static void Play(string takeName, bool loopTake)
	{
		take = takeName;
		loop = loopTake;
		started = true;
		paused = false;
		playedBeforePause = 0f;
		resumedAt = Time.time;
	}

	public static void Stop()
	{
		started = false;
		paused = false;
	}

	/// <summary>
	/// Holds the take where it is.
	/// </summary>
	public static void Pause()
	{
		if (started && !paused)
		{
			playedBeforePause = Played();
			paused = true;
		}
	}

	/// <summary>
	/// Goes on from where Pause held the take.
	/// </summary>
	public static void Resume()
	{
		if (started && paused)
		{
			paused = false;
			resumedAt = Time.time;
		}
	}

	private static float Played()
	{
		return paused ? playedBeforePause : playedBeforePause + (Time.time - resumedAt);
	}

	private static float Length(string takeName)
	{
		float length;
		return takeName != null && takeLengths.TryGetValue(takeName, out length) ? length : defaultTakeLength;
	}
}
