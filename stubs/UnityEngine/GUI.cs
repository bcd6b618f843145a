// Stand-in for the Unity engine (UnityEngine): GUI and GUILayout (nothing is drawn; buttons are clicked by a stand-in-only call) and ScaleMode.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum ScaleMode
	{
		StretchToFill = 0,
		ScaleAndCrop = 1,
		ScaleToFit = 2
	}

	/// <summary>Immediate-mode drawing: nothing is drawn.</summary>
	public class GUI
	{
		public static void DrawTexture(Rect position, Texture image)
		{
		}

		public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode)
		{
		}
	}

	/// <summary>Button(text) is true in the frame after the stand-in-only Click(text).</summary>
	public class GUILayout
	{
		static readonly HashSet<string> s_Wanted = new HashSet<string>();
		static HashSet<string> s_Clicked = new HashSet<string>();

		public static bool Button(string text)
		{
			return s_Clicked.Contains(text);
		}

		/// <summary>Stand-in only: the button with this text reports a click during the next frame.</summary>
		public static void Click(string text)
		{
			s_Wanted.Add(text);
		}

		internal static void Latch()
		{
			s_Clicked = new HashSet<string>(s_Wanted);
			s_Wanted.Clear();
		}

		internal static void ResetState()
		{
			s_Wanted.Clear();
			s_Clicked.Clear();
		}
	}
}
