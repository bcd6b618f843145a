using UnityEngine;

/// <summary>
/// Holds a movie and plays, pauses or stops it; without a movie the calls do nothing.
/// </summary>
public class VideoObj : RTComponent
{
	public MovieTexture movie;

	public void Play()
	{
		if (movie)
			movie.Play();
	}

	public void Pause()
	{
		if (movie)
			movie.Pause();
	}

	public void Stop()
	{
		if (movie)
			movie.Stop();
	}
}
