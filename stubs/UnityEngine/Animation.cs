// Stand-in for the Unity engine (UnityEngine): legacy Animation, its states and clips; time follows game time, nothing is animated.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum WrapMode
	{
		Default = 0,
		Once = 1,
		Loop = 2,
		PingPong = 4,
		ClampForever = 8
	}

	/// <summary>A clip of a length (stand-in: settable); it animates nothing.</summary>
	public sealed class AnimationClip : Object
	{
		private float lengthValue;
		private WrapMode wrapModeValue;

		public float length { get { return lengthValue; } set { lengthValue = value; } }
		public WrapMode wrapMode { get { return wrapModeValue; } set { wrapModeValue = value; } }
	}

	/// <summary>
	/// While enabled, time advances with game time (Time.time) times speed. A state that plays once
	/// stops and rewinds when its time leaves 0..length; other wrap modes play until stopped.
	/// </summary>
	public sealed class AnimationState
	{
		// Game time is a float sum of steps: ends are compared with the engine loop's tolerance.
		private const float TimeTolerance = 1e-4f;

		private string nameValue;
		private AnimationClip clipValue;
		private WrapMode wrapModeValue;
		private bool enabledValue;
		private float speedValue = 1f;
		// The state's time was timeAtAnchor at game time anchor.
		private float timeAtAnchor;
		private float anchor;

		internal AnimationState(string name, AnimationClip clip)
		{
			nameValue = name;
			clipValue = clip;
			wrapModeValue = clip.wrapMode;
		}

		public string name { get { return nameValue; } }
		public AnimationClip clip { get { return clipValue; } }
		public float length { get { return clipValue.length; } }
		public WrapMode wrapMode { get { return wrapModeValue; } set { wrapModeValue = value; } }

		public bool enabled
		{
			get
			{
				Advance();
				return enabledValue;
			}
			set
			{
				Advance();
				Rebase();
				enabledValue = value;
			}
		}

		public float time
		{
			get
			{
				Advance();
				return CurrentTime();
			}
			set
			{
				timeAtAnchor = value;
				anchor = Time.time;
			}
		}

		public float speed
		{
			get { return speedValue; }
			set
			{
				Advance();
				Rebase();
				speedValue = value;
			}
		}

		/// <summary>Starts the state, from its current time, unless it is playing.</summary>
		internal void Play()
		{
			if (!enabled)
			{
				enabled = true;
			}
		}

		internal void Stop()
		{
			enabledValue = false;
			timeAtAnchor = 0f;
		}

		internal AnimationState Copy()
		{
			AnimationState copy = new AnimationState(nameValue, clipValue);
			copy.wrapModeValue = wrapModeValue;
			copy.speedValue = speedValue;
			return copy;
		}

		private float CurrentTime()
		{
			return enabledValue ? timeAtAnchor + (Time.time - anchor) * speedValue : timeAtAnchor;
		}

		private void Rebase()
		{
			timeAtAnchor = CurrentTime();
			anchor = Time.time;
		}

		private void Advance()
		{
			if (!enabledValue || (wrapModeValue != WrapMode.Default && wrapModeValue != WrapMode.Once))
			{
				return;
			}
			float t = CurrentTime();
			if ((speedValue >= 0f && t + TimeTolerance >= clipValue.length) || (speedValue < 0f && t - TimeTolerance <= 0f))
			{
				Stop();
			}
		}
	}

	/// <summary>
	/// The legacy animation component: states are made on demand for a name (with the clip of that
	/// name, else a new clip of length 0 whose length can be set through the state).
	/// </summary>
	public class Animation : Behaviour
	{
		private AnimationClip clipValue;
		private StateTable table;

		/// <summary>The default clip.</summary>
		public AnimationClip clip { get { return clipValue; } set { clipValue = value; } }

		public AnimationState this[string name]
		{
			get
			{
				List<AnimationState> states = States();
				foreach (AnimationState s in states)
				{
					if (s.name == name)
					{
						return s;
					}
				}
				AnimationClip c = clipValue != null && clipValue.name == name ? clipValue : new AnimationClip();
				c.name = name;
				AnimationState state = new AnimationState(name, c);
				states.Add(state);
				return state;
			}
		}

		public bool isPlaying
		{
			get
			{
				foreach (AnimationState s in States())
				{
					if (s.enabled)
					{
						return true;
					}
				}
				return false;
			}
		}

		/// <summary>Plays the default clip.</summary>
		public bool Play()
		{
			return clipValue != null && Play(clipValue.name);
		}

		/// <summary>Plays the named state (from its current time unless it plays already) and stops the others.</summary>
		public bool Play(string animation)
		{
			AnimationState state = this[animation];
			foreach (AnimationState s in States())
			{
				if (s != state)
				{
					s.Stop();
				}
			}
			state.Play();
			return true;
		}

		public void Stop()
		{
			foreach (AnimationState s in States())
			{
				s.Stop();
			}
		}

		public void Stop(string name)
		{
			this[name].Stop();
		}

		public void Rewind(string name)
		{
			this[name].time = 0f;
		}

		/// <summary>Nothing to apply.</summary>
		public void Sample()
		{
		}

		/// <summary>The states, copied (not playing) when this component is a clone that still shares its original's.</summary>
		private List<AnimationState> States()
		{
			if (table == null || !ReferenceEquals(table.owner, this))
			{
				StateTable own = new StateTable();
				own.owner = this;
				if (table != null)
				{
					foreach (AnimationState s in table.states)
					{
						own.states.Add(s.Copy());
					}
				}
				table = own;
			}
			return table.states;
		}

		private sealed class StateTable
		{
			public Animation owner;
			public List<AnimationState> states = new List<AnimationState>();
		}
	}
}
