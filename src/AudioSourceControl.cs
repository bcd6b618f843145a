using UnityEngine;

/// <summary>
/// Plays the AudioSource on its object. volume is the base volume: SetVolume(v) sets the source
/// to volume × v, so fades run from 0 to 1 whatever the base volume is. Without an AudioSource
/// every call does nothing.
/// </summary>
public class AudioSourceControl : RTComponent
{
	public float volume = 1.0f;

	public void Play()
	{
		if (audio)
			audio.Play();
	}

	/// <summary>
	/// Starts after delaySamples samples at the clip's rate.
	/// </summary>
	public void Play(ulong delaySamples)
	{
		if (audio)
			audio.Play(delaySamples);
	}

	public void Pause()
	{
		if (audio)
			audio.Pause();
	}

	public void Stop()
	{
		if (audio)
			audio.Stop();
	}

	/// <summary>
	/// With volume 0.8, SetVolume(0.5f) gives the source a volume of 0.4.
	/// </summary>
	public void SetVolume(float v)
	{
		if (audio)
			audio.volume = volume * v;
	}

	public bool isPlaying()
	{
		return audio && audio.isPlaying;
	}

	/// <summary>
	/// Sets the clip again on the source, at the time it had reached, for use after a level load.
	/// A playing source goes on playing from there; a stopped one starts there on the next Play.
	/// </summary>
	public void ForceReloadChannel()
	{
		if (!audio || !audio.clip)
			return;
		AudioClip clip = audio.clip;
		bool wasPlaying = audio.isPlaying;
		float position = audio.time;
		audio.Stop();
		audio.clip = clip;
		// A position at or past the end would be out of range for the clip.
		if (position < clip.length)
			audio.time = position;
		if (wasPlaying)
			audio.Play();
	}
}
