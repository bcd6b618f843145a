// Stand-in for the Unity engine (UnityEngine): Application (levels, paths, platform, quit) and RuntimePlatform.
using System;
using System.IO;

namespace UnityEngine
{
	/// <summary>The platforms the game checks for (Unity's values).</summary>
	public enum RuntimePlatform
	{
		OSXEditor = 0,
		OSXPlayer = 1,
		WindowsPlayer = 2,
		OSXWebPlayer = 3,
		WindowsWebPlayer = 5,
		WindowsEditor = 7,
		IPhonePlayer = 8,
		Android = 11,
		LinuxPlayer = 13
	}

	/// <summary>
	/// Levels come from EngineLoop.RegisterLevel. Folders: the environment variables
	/// UNITY_DATA_PATH and UNITY_PERSISTENT_DATA_PATH, else "Data" and "persistent" under the
	/// working folder.
	/// </summary>
	public sealed class Application
	{
		public static int loadedLevel { get; private set; }

		public static string loadedLevelName { get; private set; } = "";

		/// <summary>True from a LoadLevel request until the level has been loaded.</summary>
		public static bool isLoadingLevel
		{
			get { return EngineLoop.isLoadingLevel; }
		}

		public static bool isPlaying
		{
			get { return true; }
		}

		public static bool isEditor
		{
			get { return false; }
		}

		/// <summary>Settable here, for tests (Unity's is read-only).</summary>
		public static RuntimePlatform platform { get; set; } = RuntimePlatform.LinuxPlayer;

		public static string dataPath
		{
			get { return FolderFromEnvironment("UNITY_DATA_PATH", "Data"); }
		}

		public static string persistentDataPath
		{
			get { return FolderFromEnvironment("UNITY_PERSISTENT_DATA_PATH", "persistent"); }
		}

		/// <summary>Stand-in only: the URL last given to OpenURL (null if none).</summary>
		public static string LastOpenedURL { get; private set; }

		static string FolderFromEnvironment(string variable, string defaultName)
		{
			var value = Environment.GetEnvironmentVariable(variable);
			return string.IsNullOrEmpty(value) ? Path.Combine(Environment.CurrentDirectory, defaultName) : value;
		}

		/// <summary>Loads the level at the end of this frame (see EngineLoop.RegisterLevel).</summary>
		public static void LoadLevel(string name)
		{
			EngineLoop.RequestLevel(name, null);
		}

		/// <summary>Loads the level at the end of the next frame; the operation is done then.</summary>
		public static AsyncOperation LoadLevelAsync(string levelName)
		{
			var operation = new AsyncOperation();
			EngineLoop.RequestLevel(levelName, operation);
			return operation;
		}

		/// <summary>True for a registered level.</summary>
		public static bool CanStreamedLevelBeLoaded(string levelName)
		{
			return EngineLoop.LevelIndex(levelName) >= 0;
		}

		public static void OpenURL(string url)
		{
			LastOpenedURL = url;
		}

		/// <summary>Sends OnApplicationQuit, saves PlayerPrefs and ends the loop (EngineLoop.QuitRequested).</summary>
		public static void Quit()
		{
			EngineLoop.SendApplicationQuit();
			PlayerPrefs.Save();
			EngineLoop.QuitRequested = true;
		}

		internal static void SetLoadedLevel(int index, string name)
		{
			loadedLevel = index;
			loadedLevelName = name;
		}

		internal static void ResetState()
		{
			SetLoadedLevel(0, "");
			platform = RuntimePlatform.LinuxPlayer;
			LastOpenedURL = null;
		}
	}
}
