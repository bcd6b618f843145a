// Stand-in for the Unity engine (UnityEngine): QualitySettings, the named quality levels and the current one.
using System;

namespace UnityEngine
{
	/// <summary>Unity's six default levels; the current one starts at "Good".</summary>
	public sealed class QualitySettings
	{
		static readonly string[] s_DefaultNames = { "Fastest", "Fast", "Simple", "Good", "Beautiful", "Fantastic" };
		const int DefaultLevel = 3;

		static int s_Level = DefaultLevel;

		/// <summary>Settable here, for tests (Unity's come from the project settings).</summary>
		public static string[] names { get; set; } = (string[])s_DefaultNames.Clone();

		public static int GetQualityLevel()
		{
			return s_Level;
		}

		public static void SetQualityLevel(int index)
		{
			SetQualityLevel(index, true);
		}

		public static void SetQualityLevel(int index, bool applyExpensiveChanges)
		{
			s_Level = Math.Max(0, Math.Min(index, names.Length - 1));
		}

		internal static void ResetState()
		{
			names = (string[])s_DefaultNames.Clone();
			s_Level = DefaultLevel;
		}
	}
}
