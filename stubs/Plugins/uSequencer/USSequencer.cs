// Stand-in for the uSequencer package's USSequencer: a cutscene sequence that plays in game time
// (scaled by PlaybackRate) until its Duration has passed; its timelines are not part of the
// stand-in. Pausing stops the clock (IsPlaying is false) and Play resumes from there.
using UnityEngine;

namespace uSequencer
{
	/// <summary>
	/// A sequence that runs for Duration seconds of game time.
	/// </summary>
	public class USSequencer : MonoBehaviour
	{
		[SerializeField]
		private float duration = 10f;
		[SerializeField]
		private float playbackRate = 1f;
		private float runningTime;
		private bool playing;

		/// <summary>
		/// Length of the sequence in seconds.
		/// </summary>
		public float Duration
		{
			get { return duration; }
			set { duration = value; }
		}

		/// <summary>
		/// Speed of playback: 1 is normal, 2 twice as fast, negative plays backwards.
		/// </summary>
		public float PlaybackRate
		{
			get { return playbackRate; }
			set { playbackRate = value; }
		}

		/// <summary>
		/// Seconds of the sequence played so far.
		/// </summary>
		public float RunningTime
		{
			get { return runningTime; }
		}

		public bool IsPlaying
		{
			get { return playing; }
		}

		/// <summary>
		/// Starts, or resumes after Pause; a sequence that had reached its end starts again.
		/// </summary>
		public void Play()
		{
			if (playbackRate >= 0f ? runningTime >= duration : runningTime <= 0f)
			{
				runningTime = playbackRate >= 0f ? 0f : duration;
			}
			playing = true;
		}

		/// <summary>
		/// Holds the sequence where it is.
		/// </summary>
		public void Pause()
		{
			playing = false;
		}

		/// <summary>
		/// Ends playing and rewinds to the start.
		/// </summary>
		public void Stop()
		{
			playing = false;
			runningTime = 0f;
		}

		void Update()
		{
			if (!playing)
			{
				return;
			}
			runningTime += Time.deltaTime * playbackRate;
			if (runningTime >= duration)
			{
				runningTime = duration;
				playing = false;
			}
			else if (runningTime <= 0f && playbackRate < 0f)
			{
				runningTime = 0f;
				playing = false;
			}
		}
	}
}
