// Stand-in for the Unity engine (UnityEngine): particle systems and legacy particles, keeping their settings (no simulation).
namespace UnityEngine
{
	/// <summary>Keeps its emission settings and play state; particleCount counts what Emit added since the last Clear.</summary>
	public class ParticleSystem : Component
	{
		private bool playing;
		private int count;
		private float emissionRateValue = 10f;
		private Color startColorValue = Color.white;
		private float startSpeedValue = 5f;

		public bool isPlaying { get { return playing; } }
		public int particleCount { get { return count; } }
		/// <summary>Particles per second.</summary>
		public float emissionRate { get { return emissionRateValue; } set { emissionRateValue = value; } }
		public Color startColor { get { return startColorValue; } set { startColorValue = value; } }
		public float startSpeed { get { return startSpeedValue; } set { startSpeedValue = value; } }

		/// <summary>Plays this system and those below it.</summary>
		public void Play()
		{
			Play(true);
		}

		public void Play(bool withChildren)
		{
			foreach (ParticleSystem s in Family(withChildren))
			{
				s.playing = true;
			}
		}

		/// <summary>Stops emitting (below it too); the particles stay.</summary>
		public void Stop()
		{
			Stop(true);
		}

		public void Stop(bool withChildren)
		{
			foreach (ParticleSystem s in Family(withChildren))
			{
				s.playing = false;
			}
		}

		/// <summary>Removes the particles of this system and those below it.</summary>
		public void Clear()
		{
			foreach (ParticleSystem s in Family(true))
			{
				s.count = 0;
			}
		}

		public void Emit(int count)
		{
			this.count += count;
		}

		private ParticleSystem[] Family(bool withChildren)
		{
			return withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new ParticleSystem[] { this };
		}
	}

	/// <summary>The legacy emitter: keeps its settings; particleCount counts what Emit added since ClearParticles.</summary>
	public class ParticleEmitter : Component
	{
		private bool enabledValue = true;
		private bool emitValue = true;
		private float minEmissionValue = 50f;
		private float maxEmissionValue = 50f;
		private Vector3 localVelocityValue;
		private Vector3 worldVelocityValue;
		private int count;

		public bool enabled { get { return enabledValue; } set { enabledValue = value; } }
		public bool emit { get { return emitValue; } set { emitValue = value; } }
		public float minEmission { get { return minEmissionValue; } set { minEmissionValue = value; } }
		public float maxEmission { get { return maxEmissionValue; } set { maxEmissionValue = value; } }
		public Vector3 localVelocity { get { return localVelocityValue; } set { localVelocityValue = value; } }
		public Vector3 worldVelocity { get { return worldVelocityValue; } set { worldVelocityValue = value; } }
		public int particleCount { get { return count; } }

		public void Emit(int count)
		{
			this.count += count;
		}

		public void ClearParticles()
		{
			count = 0;
		}
	}

	public class ParticleRenderer : Renderer
	{
	}
}
