// Stand-in for the Unity engine (UnityEngine): AudioSource and AudioClip; playback follows game time, no sound.
namespace UnityEngine
{
	/// <summary>A clip of a length and sample rate (stand-in: both settable).</summary>
	public sealed class AudioClip : Object
	{
		private float lengthValue;
		private int frequencyValue = 44100;

		/// <summary>Seconds.</summary>
		public float length { get { return lengthValue; } set { lengthValue = value; } }
		/// <summary>Samples per second.</summary>
		public int frequency { get { return frequencyValue; } set { frequencyValue = value; } }
	}

	/// <summary>
	/// Plays its clip silently: the clip's time advances with game time (Time.time) times pitch, after
	/// any delay; isPlaying stays true until it reaches the clip's length (a looping one until stopped).
	/// </summary>
	public class AudioSource : Behaviour
	{
		// Game time is a float sum of steps: ends are compared with the engine loop's tolerance.
		private const float TimeTolerance = 1e-4f;

		private AudioClip clipValue;
		private float volumeValue = 1f;
		private float pitchValue = 1f;
		private bool loopValue;
		private bool playing;
		// Seconds into the clip at game time playStart (the start, after any delay, or the last change).
		private float position;
		private float playStart;

		public AudioClip clip { get { return clipValue; } set { clipValue = value; } }
		public float volume { get { return volumeValue; } set { volumeValue = value; } }

		public float pitch
		{
			get { return pitchValue; }
			set
			{
				if (isPlaying && Time.time > playStart)
				{
					position = Position();
					playStart = Time.time;
				}
				pitchValue = value;
			}
		}

		public bool loop { get { return loopValue; } set { loopValue = value; } }

		public bool isPlaying
		{
			get
			{
				if (playing && (clipValue == null || (!loopValue && Position() + TimeTolerance >= clipValue.length)))
				{
					Stop();
				}
				return playing;
			}
		}

		/// <summary>Seconds into the clip; setting it moves a playing source there, or where a stopped one starts.</summary>
		public float time
		{
			get
			{
				if (!isPlaying)
				{
					return position;
				}
				float t = Position();
				return loopValue && clipValue.length > 0f ? t % clipValue.length : t;
			}
			set
			{
				if (isPlaying && Time.time > playStart)
				{
					playStart = Time.time;
				}
				position = value;
			}
		}

		/// <summary>Plays the clip from time (the start unless set, or where Pause left it); a playing source starts again.</summary>
		public void Play()
		{
			Play(0);
		}

		/// <summary>The same, after a delay given in samples at the clip's frequency.</summary>
		public void Play(ulong delay)
		{
			if (clipValue == null)
			{
				return;
			}
			if (isPlaying)
			{
				position = 0f;
			}
			playing = true;
			playStart = Time.time + (float)delay / clipValue.frequency;
		}

		public void Pause()
		{
			if (isPlaying)
			{
				position = Position();
				playing = false;
			}
		}

		public void Stop()
		{
			playing = false;
			position = 0f;
		}

		private float Position()
		{
			return position + Mathf.Max(0f, Time.time - playStart) * pitchValue;
		}
	}
}
