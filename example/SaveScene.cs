using System;
using UnityEngine;

/// <summary>
/// The save games, the compatibility check and the camera slots of the start's scene.
/// </summary>
public static partial class Program
{
	static RTSaveGameManager saveGames;
	static IntGameFlag gold;
	static CheckCompatibilityCommand compatibilityCheck;
	static Camera playerCamera;

	static T PlaceCommand<T>(string name, GameObject trigger) where T : Command
	{
		return Place(name, trigger).AddComponent<T>();
	}

	static void BuildSave(GameObject level)
	{
		// At 0.5 s the harbour is saved under its name and the gold is spent; a second timer loads
		// the harbour back in the same frame. At 1 s the autosave is saved under the name its flag
		// holds and the harbour's save is deleted.
		var saves = Place("SaveGames", level);
		saveGames = saves.AddComponent<RTSaveGameManager>();
		gold = Place("Gold", saves).AddComponent<IntGameFlag>();
		gold.value = 5;
		var autosaveName = Place("AutosaveName", saves).AddComponent<StringGameFlag>();
		autosaveName.value = "RTAUTOSAVE#Kampagne1Mission1Handlung";

		var saveTimer = Place("SaveTimer", saves);
		PlaceCommand<SaveSaveGameCommand>("1 Save", saveTimer).name = "Harbour";
		var spend = PlaceCommand<SetIntGameFlagCommand>("2 Spend", saveTimer);
		spend.intGameFlag = gold;
		spend.value = 9;
		var loadTimer = Place("LoadTimer", saves);
		PlaceCommand<LoadSaveGameCommand>("Load", loadTimer).name = "Harbour";
		var autosaveTimer = Place("AutosaveTimer", saves);
		PlaceCommand<SaveSaveGameCommand>("1 Autosave", autosaveTimer).flag = autosaveName;
		PlaceCommand<DeleteSaveGameCommand>("2 Delete", autosaveTimer).name = "Harbour";
		foreach (var timer in new[] { saveTimer, loadTimer, autosaveTimer })
		{
			var trigger = timer.AddComponent<TriggerTime>();
			trigger.time = timer == autosaveTimer ? 1.0f : 0.5f;
			trigger.StartTimer();
		}

		// The compatibility check runs at the start against this machine's memory.
		var check = Place("CompatibilityCheck", level);
		compatibilityCheck = PlaceCommand<CheckCompatibilityCommand>("Check", check);
		compatibilityCheck.minSystemMemory = 1024;
		compatibilityCheck.minVideoMemory = 512;
		check.AddComponent<RTTrigger>().Execute();

		// The player's camera takes the settings of the "Main" slot, which reflects the ocean.
		var cameras = Place("CameraSetup", level);
		var main = Place("Main", cameras).AddComponent<Camera>();
		main.enabled = false;
		main.depth = 1;
		main.far = 800;
		main.clearFlags = CameraClearFlags.SolidColor;
		var mainSlot = main.gameObject.AddComponent<CameraSetupSlot>();
		mainSlot.depthTextureMode = DepthTextureMode.Depth;
		mainSlot.reflections = true;
		cameras.AddComponent<CameraSetup>();
		playerCamera = Place("PlayerCamera", level).AddComponent<Camera>();
		playerCamera.gameObject.AddComponent<RTCamera>();
	}

	static void ReportSave()
	{
		Console.WriteLine("  saved games in {0}: {1}", saveGames.GetSaveGamePath(), string.Join(", ", saveGames.GetSavedGames()));
		Console.WriteLine("  gold flag after the harbour was loaded back: {0} (the spent value still in PlayerPrefs: {1})",
			gold.value, PlayerPrefs.GetInt("_Int_" + gold.FullName()));
		Console.WriteLine("  compatibility check: {0} MB of memory against a minimum of {1} MB, finished: {2}; quality {3}, screen {4}x{5}",
			SystemInfo.systemMemorySize, compatibilityCheck.minSystemMemory, compatibilityCheck.finished,
			QualitySettings.names[QualitySettings.GetQualityLevel()], Screen.width, Screen.height);
		Console.WriteLine("  player camera from slot \"Main\": depth {0}, far {1}, clear flags {2}, depth texture {3}",
			playerCamera.depth, playerCamera.far, playerCamera.clearFlags, playerCamera.depthTextureMode);
	}
}
