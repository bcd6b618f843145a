// Stand-in for the Unity engine (UnityEngine): Screen (size, resolutions, cursor), Resolution, ScreenOrientation and DeviceOrientation.
namespace UnityEngine
{
	public struct Resolution
	{
		public int width { get; set; }

		public int height { get; set; }

		public int refreshRate { get; set; }
	}

	public enum ScreenOrientation
	{
		Unknown = 0,
		Portrait = 1,
		PortraitUpsideDown = 2,
		LandscapeLeft = 3,
		LandscapeRight = 4,
		AutoRotation = 5,
		Landscape = 3
	}

	public enum DeviceOrientation
	{
		Unknown = 0,
		Portrait = 1,
		PortraitUpsideDown = 2,
		LandscapeLeft = 3,
		LandscapeRight = 4,
		FaceUp = 5,
		FaceDown = 6
	}

	/// <summary>A 1280x720 window at the start; SetResolution changes it.</summary>
	public sealed class Screen
	{
		/// <summary>
		/// A fixed table, so resolutions is the same on any machine, unlike Unity, which lists the
		/// display's supported modes.
		/// </summary>
		static readonly int[,] s_Sizes = { { 640, 480 }, { 800, 600 }, { 1024, 768 }, { 1280, 720 }, { 1280, 1024 }, { 1366, 768 }, { 1600, 900 }, { 1920, 1080 } };

		public static int width { get; private set; } = 1280;

		public static int height { get; private set; } = 720;

		public static bool fullScreen { get; set; }

		public static ScreenOrientation orientation { get; set; } = ScreenOrientation.LandscapeLeft;

		public static bool lockCursor { get; set; }

		public static bool showCursor { get; set; } = true;

		/// <summary>The supported sizes, smallest first, at 60 Hz.</summary>
		public static Resolution[] resolutions
		{
			get
			{
				var list = new Resolution[s_Sizes.GetLength(0)];
				for (int i = 0; i < list.Length; i++)
					list[i] = new Resolution { width = s_Sizes[i, 0], height = s_Sizes[i, 1], refreshRate = 60 };
				return list;
			}
		}

		public static Resolution currentResolution
		{
			// Always 60 Hz here, while Unity reports the display's actual refresh rate.
			get { return new Resolution { width = width, height = height, refreshRate = 60 }; }
		}

		public static void SetResolution(int width, int height, bool fullscreen)
		{
			Screen.width = width;
			Screen.height = height;
			fullScreen = fullscreen;
		}

		internal static void ResetState()
		{
			width = 1280;
			height = 720;
			fullScreen = false;
			orientation = ScreenOrientation.LandscapeLeft;
			lockCursor = false;
			showCursor = true;
		}
	}
}
