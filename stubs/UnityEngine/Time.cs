// Stand-in for the Unity engine (UnityEngine): Time, the game clock, advanced by a fixed step each frame (no wall clock).
namespace UnityEngine
{
	/// <summary>
	/// Each frame of EngineLoop lasts fixedDeltaTime × timeScale of game time, so runs repeat
	/// exactly.
	/// </summary>
	public sealed class Time
	{
		static float s_FixedDeltaTime = 0.02f;
		static float s_TimeScale = 1f;

		/// <summary>Game time at the start of this frame, in seconds.</summary>
		public static float time { get; private set; }

		/// <summary>The length of this frame in game time (before the first frame: one fixed step).</summary>
		public static float deltaTime { get; private set; } = 0.02f;

		public static float fixedDeltaTime
		{
			get { return s_FixedDeltaTime; }
			set { s_FixedDeltaTime = value; }
		}

		public static float timeScale
		{
			get { return s_TimeScale; }
			set { s_TimeScale = value; }
		}

		/// <summary>The number of frames run; 1 during the first frame.</summary>
		public static int frameCount { get; private set; }

		public static float timeSinceLevelLoad { get; private set; }

		internal static void Advance(float dt)
		{
			deltaTime = dt;
			time += dt;
			timeSinceLevelLoad += dt;
			frameCount++;
		}

		internal static void LevelLoaded()
		{
			timeSinceLevelLoad = 0f;
		}

		internal static void ResetAll()
		{
			time = 0f;
			deltaTime = 0.02f;
			timeSinceLevelLoad = 0f;
			frameCount = 0;
			s_TimeScale = 1f;
			s_FixedDeltaTime = 0.02f;
		}
	}
}
