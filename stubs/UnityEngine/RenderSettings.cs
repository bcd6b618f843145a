// Stand-in for the Unity engine (UnityEngine): RenderSettings (fog and ambient light), as plain values.
namespace UnityEngine
{
	public enum FogMode
	{
		Linear = 1,
		Exponential = 2,
		ExponentialSquared = 3
	}

	/// <summary>
	/// Each property only stores its value, while in Unity fog and ambient light change how scenes
	/// render; here nothing is drawn.
	/// </summary>
	public static class RenderSettings
	{
		private static bool fogValue;
		private static FogMode fogModeValue = FogMode.ExponentialSquared;
		private static Color fogColorValue = new Color(0.5f, 0.5f, 0.5f, 1f);
		private static float fogDensityValue = 0.01f;
		private static float fogStartDistanceValue;
		private static float fogEndDistanceValue = 300f;
		private static Color ambientLightValue = new Color(0.2f, 0.2f, 0.2f, 1f);

		public static bool fog { get { return fogValue; } set { fogValue = value; } }
		public static FogMode fogMode { get { return fogModeValue; } set { fogModeValue = value; } }
		public static Color fogColor { get { return fogColorValue; } set { fogColorValue = value; } }
		public static float fogDensity { get { return fogDensityValue; } set { fogDensityValue = value; } }
		public static float fogStartDistance { get { return fogStartDistanceValue; } set { fogStartDistanceValue = value; } }
		public static float fogEndDistance { get { return fogEndDistanceValue; } set { fogEndDistanceValue = value; } }
		public static Color ambientLight { get { return ambientLightValue; } set { ambientLightValue = value; } }
	}
}
