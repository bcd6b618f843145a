using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays music tracks by key. Each track is a key with a clip and a volume, and gets its own
/// AudioSource on this object, so several tracks can sound at once. Fades move a track between
/// silence and its volume in fadeTime seconds of game time; a faded-out track is stopped.
/// </summary>
public class MusicManager : RTComponent
{
	[Serializable]
	public class MusicTrack
	{
		public string key = string.Empty;
		public AudioClip clip;
		public float volume = 1.0f;

		[NonSerialized]
		public AudioSource source;
		/// <summary>
		/// 0 is silent, 1 is the track's full volume.
		/// </summary>
		[NonSerialized]
		public float level = 1.0f;
		/// <summary>
		/// 1 while fading in, -1 while fading out, 0 otherwise.
		/// </summary>
		[NonSerialized]
		public int fade;
	}

	public List<MusicTrack> tracks = new List<MusicTrack>();
	public float fadeTime = 2.0f;

	/// <summary>
	/// Keeps a track that is already playing going, at full volume, instead of starting it again.
	/// </summary>
	public void PlayMusic(string key, bool loop)
	{
		MusicTrack track = GetTrack(key);
		if (track == null)
			return;
		track.source.loop = loop;
		track.fade = 0;
		SetLevel(track, 1.0f);
		if (!track.source.isPlaying)
			track.source.Play();
	}

	public void StopMusic(string key)
	{
		MusicTrack track = GetTrack(key);
		if (track == null)
			return;
		track.fade = 0;
		track.source.Stop();
	}

	/// <summary>
	/// A silent track starts at volume 0; a track that is already playing fades up from where it
	/// is.
	/// </summary>
	public void FadeInMusic(string key, bool loop)
	{
		MusicTrack track = GetTrack(key);
		if (track == null)
			return;
		track.source.loop = loop;
		if (!track.source.isPlaying)
		{
			SetLevel(track, 0.0f);
			track.source.Play();
		}
		track.fade = 1;
		if (fadeTime <= 0)
			UpdateFade(track, 0);
	}

	/// <summary>
	/// A track that is not playing is left alone.
	/// </summary>
	public void FadeOutMusic(string key)
	{
		MusicTrack track = GetTrack(key);
		if (track == null || !track.source.isPlaying)
			return;
		track.fade = -1;
		if (fadeTime <= 0)
			UpdateFade(track, 0);
	}

	public void StopAllMusic()
	{
		foreach (MusicTrack track in tracks)
		{
			track.fade = 0;
			if (track.source)
				track.source.Stop();
		}
	}

	protected override void Act()
	{
		base.Act();

		foreach (MusicTrack track in tracks)
		{
			if (track.fade != 0 && track.source)
				UpdateFade(track, Time.deltaTime);
		}
	}

	/// <summary>
	/// With fadeTime 2, a step of 0.5 s moves the level by 0.25. A fade-out that reaches 0 stops
	/// the source.
	/// </summary>
	private void UpdateFade(MusicTrack track, float deltaTime)
	{
		float step = fadeTime > 0 ? deltaTime / fadeTime : 1.0f;
		float level = track.level + track.fade * step;
		if (level >= 1.0f)
		{
			level = 1.0f;
			track.fade = 0;
		}
		else if (level <= 0.0f)
		{
			level = 0.0f;
			track.fade = 0;
			track.source.Stop();
		}
		SetLevel(track, level);
	}

	private void SetLevel(MusicTrack track, float level)
	{
		track.level = level;
		track.source.volume = track.volume * level;
	}

	/// <summary>
	/// Keys are matched exactly; the first track with the key is used. Its AudioSource is added on
	/// first use.
	/// </summary>
	private MusicTrack GetTrack(string key)
	{
		foreach (MusicTrack track in tracks)
		{
			if (track.key != key)
				continue;
			if (!track.clip)
			{
				logWarning("Music track \"" + key + "\" has no clip.");
				return null;
			}
			if (!track.source)
			{
				track.source = gameObject.AddComponent<AudioSource>();
				track.source.clip = track.clip;
			}
			return track;
		}
		logWarning("No music track with key \"" + key + "\".");
		return null;
	}
}
