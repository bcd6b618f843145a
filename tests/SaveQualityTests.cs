/*
 * Tests saving, loading and deleting games, the memory check with its dialog, camera setup slots
 * and quality presets, each built on an empty scene from SceneTest. The constructor removes the
 * savegame folder and clears the serializer's in-memory games and the render-order log, so no test
 * sees saves or renders left by another. DialogPlayer answers the native message boxes that a
 * command shows while a test runs. RenderOrderProbe records which cameras render and in what
 * order. Both keep their results in lists that the tests assert on afterwards.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using UnityEngine;
using Xunit;
using Forms = System.Windows.Forms;

/// <summary>
/// Logs the cameras in the order they start to render.
/// </summary>
public class RenderOrderProbe : MonoBehaviour
{
	/// <summary>
	/// Static and shared by every probe, so one list holds the order across all cameras; the test
	/// class's constructor empties it before each test.
	/// </summary>
	public static List<string> order = new List<string>();

	/// <summary>
	/// Unity calls OnPreRender on a camera's object just before that camera renders, so the entries
	/// follow the render order.
	/// </summary>
	void OnPreRender()
	{
		// name is the GameObject's name, which the camera test compares against "Sky",
		// "PlayerCamera" and "Overlay".
		order.Add(name);
	}
}

/// <summary>
/// Plays the player at the native message boxes: while it lives, every box shown is answered with
/// the given button and its title recorded. Windows Forms needs an X display; without one, a
/// private Xvfb serves the test run and ends with it.
/// </summary>
sealed class DialogPlayer : IDisposable
{
	/// <summary>
	/// Static, so at most one Xvfb is started per process however many players the tests create; it
	/// stays null when DISPLAY was already set.
	/// </summary>
	static Process xvfb;
	/// <summary>
	/// Titles of the forms whose button was clicked, in click order; still readable after Dispose.
	/// </summary>
	public readonly List<string> titles = new List<string>();
	/// <summary>
	/// A Windows Forms timer ticks through the message loop of the thread that made it, so it also
	/// fires while a modal message box pumps messages; each scan is 20 ms after the last.
	/// </summary>
	readonly Forms.Timer timer = new Forms.Timer { Interval = 20 };

	public DialogPlayer(string answer)
	{
		// Runs only when no display is set and none was started yet: with -displayfd 1, Xvfb picks
		// a free display and writes its number on standard output, and DISPLAY becomes ":"
		// followed by that number.
		if (xvfb == null && string.IsNullOrEmpty(Environment.GetEnvironmentVariable("DISPLAY")))
		{
			xvfb = Process.Start(new ProcessStartInfo("Xvfb", "-displayfd 1 -nolisten tcp -terminate") { UseShellExecute = false, RedirectStandardOutput = true });
			Environment.SetEnvironmentVariable("DISPLAY", ":" + xvfb.StandardOutput.ReadLine());
			// The server is killed when the process exits, not when a player is disposed, so later
			// players reuse the same display.
			AppDomain.CurrentDomain.ProcessExit += (s, e) => xvfb.Kill();
		}
		// Each tick scans the direct children of every open form for a button whose text equals
		// answer; a button nested inside another control is not reached.
		timer.Tick += (s, e) =>
		{
			foreach (Forms.Form form in Forms.Application.OpenForms)
				foreach (Forms.Control control in form.Controls)
					if (control is Forms.Button && control.Text == answer)
					{
						titles.Add(form.Text);
						((Forms.Button)control).PerformClick();
						// Returning after one click answers at most one box per tick; a further
						// box is handled on the next tick 20 ms later.
						return;
					}
		};
		timer.Start();
	}

	public void Dispose()
	{
		// Disposing the timer stops any further answers; the Xvfb process and the titles list are
		// left as they are.
		timer.Dispose();
	}
}

public class SaveQualityTests : SceneTest
{
	/// <summary>
	/// The base constructor runs first and resets the engine and preferences. Games saved to files
	/// by an earlier test would show in GetSavedGames, and games kept in LevelSerializer.SavedGames
	/// would answer in-memory loads, so both stores are emptied here.
	/// </summary>
	public SaveQualityTests()
	{
		if (Directory.Exists(Application.persistentDataPath + "/Savegames"))
			Directory.Delete(Application.persistentDataPath + "/Savegames", true);
		LevelSerializer.SavedGames.Clear();
		RenderOrderProbe.order.Clear();
	}

	[Fact]
	public void ASavedGameBringsItsFlagsBackAndADeletedOneLeavesTheList()
	{
		var manager = Place<RTSaveGameManager>("SaveGames");
		Place<Localization>("Localization").languages = new[] { "SaveTest" };
		var saveName = Place<StringGameFlag>("SaveName");
		var action = Place<StringGameFlag>("CurrentAction");
		var gold = Place<IntGameFlag>("Gold");
		var save = Place("SaveButton");
		// The stamp gets both flags and fills saveName, which the save and load commands then read
		// as the game's name; the assertion saved == saveName.value depends on it.
		var stamp = Place<SetSaveStringCommand>("1 Stamp", save);
		stamp.stringGameFlag = saveName;
		stamp.currentAction = action;
		Place<SaveSaveGameCommand>("2 Save", save).flag = saveName;
		var load = Place("LoadButton");
		Place<LoadSaveGameCommand>("Load", load).flag = saveName;
		var delete = Place("DeleteButton");
		var deleteCommand = Place<DeleteSaveGameCommand>("Delete", delete);
		// Each button is pressed below by sending OnPress with true, which the ButtonController on
		// it receives.
		foreach (var button in new[] { save, load, delete })
			button.AddComponent<ButtonController>();
		// One frame lets the placed components start before any flag changes or any button is
		// pressed.
		EngineLoop.RunFrame();
		action.value = "Mission1";
		// Gold is 5 when the game is saved; the load later is checked against this value.
		gold.value = 5;

		save.SendMessage("OnPress", true);
		EngineLoop.RunFrame();
		// Assert.Single also fails if a save from another test survived, which the constructor's
		// cleanup prevents.
		string saved = Assert.Single(manager.GetSavedGames());
		// The name is expected to begin with "Harbour_", the current year and another underscore.
		Assert.StartsWith("Harbour_" + DateTime.Now.Year + "_", saved);
		Assert.Equal(saved, saveName.value);

		// Gold changes after saving so that the load can be seen to bring 5 back.
		gold.value = 9;
		load.SendMessage("OnPress", true);
		EngineLoop.RunFrame();
		Assert.Equal(5, gold.value);

		// Component.name sets the object's name, and that is how the delete command is given the
		// save's name.
		deleteCommand.name = saved;
		delete.SendMessage("OnPress", true);
		EngineLoop.RunFrame();
		Assert.Empty(manager.GetSavedGames());
	}

	[Fact]
	public void WithoutAFlagTheNameFieldNamesTheGameAndUnsavedNamesDoNotLoad()
	{
		var manager = Place<RTSaveGameManager>("SaveGames");
		var gold = Place<IntGameFlag>("Gold");
		var save = Place("SaveButton");
		// No flag is set on this save command, so its own name "Harbour" is what the game is saved
		// as.
		Place<SaveSaveGameCommand>("Save", save).name = "Harbour";
		save.AddComponent<ButtonController>();
		EngineLoop.RunFrame();
		gold.value = 5;
		save.SendMessage("OnPress", true);
		// Asserted straight after the press with no frame in between, so the save is made during
		// the press itself.
		Assert.Equal(new[] { "Harbour" }, manager.GetSavedGames());
		// With file IO on, a name that was never saved fails with FileNotFoundException.
		Assert.Throws<FileNotFoundException>(() => manager.LoadGame("Never"));

		// Without file IO the serializer keeps the games.
		manager.useFileIO = false;
		// Saves gold 5 under "InMemory" into LevelSerializer.SavedGames instead of a file.
		manager.SaveGame("InMemory");
		gold.value = 9;
		// The in-memory store reports an unknown name with KeyNotFoundException, and the failed
		// load leaves gold at 9.
		Assert.Throws<KeyNotFoundException>(() => manager.LoadGame("Never"));
		Assert.Equal(9, gold.value);
		manager.LoadGame("InMemory");
		Assert.Equal(5, gold.value);
		// Deleting the only in-memory game empties the serializer's list, while GetSavedGames
		// still reports the file-based "Harbour" save.
		manager.DeleteGame("InMemory");
		Assert.Empty(LevelSerializer.SavedGames);
		Assert.Equal(new[] { "Harbour" }, manager.GetSavedGames());
	}

	[Fact]
	public void BelowTheMinimumMemoryAYesSwitchesToTheLowestQualityAndResolution()
	{
		// 1024 MB of system memory is below the minimum of 2048 set on the check, so it fails and
		// shows its warning box.
		SystemInfo.systemMemorySize = 1024;
		var resolution = Place<IntGameFlag>("Resolution");
		var check = Place<CheckCompatibilityCommand>("Check", Place("Start"));
		check.minSystemMemory = 2048;
		check.resolutionGameFlag = resolution;
		// The trigger sits on "Start", the check's parent, so executing it runs the check command.
		var start = check.transform.parent.gameObject.AddComponent<RTTrigger>();
		var fastest = Place<QualityCondition>("IsFastest");
		Place<Terrain>("Terrain");
		// The override's 250 is asserted below to survive the switch to the lowest quality.
		Place<RTDetailDistanceOverride>("DetailDistance").m_DetailDistanceOverride = 250;
		EngineLoop.RunFrame();
		// A nonzero resolution index lets the test see the check reset it to 0.
		resolution.value = 5;
		Assert.False(fastest.CheckFulfilled());

		// The player answers "Yes"; its titles are read before disposal while the list is
		// complete.
		using (var player = new DialogPlayer("Yes"))
		{
			start.Execute();
			// Width 640 is already set when Execute returns, while full screen only comes on after
			// the following frames.
			Assert.Equal(640, Screen.width);
			Assert.False(Screen.fullScreen);
			EngineLoop.RunFrames(3);
			// Exactly one box, the memory warning, must have been answered.
			Assert.Equal(new[] { "Minimum System requirements not met!" }, player.titles);
		}
		// After Yes the check is finished, the fastest-quality condition holds, the resolution
		// flag is 0, the preference records that the warning was shown, and the terrain keeps the
		// override's 250.
		Assert.True(check.finished);
		Assert.True(fastest.CheckFulfilled());
		Assert.Equal(640, Screen.width);
		Assert.True(Screen.fullScreen);
		Assert.Equal(0, resolution.value);
		Assert.Equal(1, PlayerPrefs.GetInt("SystemRequirements_Checked"));
		Assert.Equal(250, Terrain.activeTerrain.detailObjectDistance);
	}

	[Fact]
	public void TheCheckFinishesAtOnceWhenTheMinimumIsMetOrWasWarnedOnce()
	{
		var check = Place<CheckCompatibilityCommand>("Check", Place("Start"));
		// A minimum equal to the machine's memory counts as met, so the check finishes without a
		// box and writes no preference, which stays 0.
		check.minSystemMemory = SystemInfo.systemMemorySize;
		var start = check.transform.parent.gameObject.AddComponent<RTTrigger>();
		EngineLoop.RunFrame();
		// A box would be answered "No" and its title recorded; the Assert.Empty below shows none
		// appeared.
		using (var player = new DialogPlayer("No"))
		{
			start.Execute();
			EngineLoop.RunFrames(3);
			Assert.True(check.finished);
			Assert.Equal(0, PlayerPrefs.GetInt("SystemRequirements_Checked"));

			// With the preference at 1 the warning counts as already shown: the minimum raised one
			// above the memory fails, yet no box opens.
			PlayerPrefs.SetInt("SystemRequirements_Checked", 1);
			check.minSystemMemory++;
			start.Execute();
			EngineLoop.RunFrames(3);
			Assert.True(check.finished);
			Assert.Empty(player.titles);
		}
		// Quality stays at 3 and the width at 1280, since no switch to the lowest settings took
		// place.
		Assert.Equal(3, QualitySettings.GetQualityLevel());
		Assert.Equal(1280, Screen.width);
	}

	[Fact]
	public void ACameraTakesItsSlotsSettingsAndRendersTheSlotsCamerasAroundIt()
	{
		var setup = Place("CameraSetup");
		// The template camera under CameraSetup carries the settings the player camera is expected
		// to take: depth 2, far 500, the left half of the screen, solid colour clear and culling
		// mask 1.
		var template = Place<Camera>("Main", setup);
		template.depth = 2;
		template.far = 500;
		template.rect = new Rect(0, 0, 0.5f, 1);
		template.clearFlags = CameraClearFlags.SolidColor;
		template.cullingMask = 1;
		var slot = template.gameObject.AddComponent<CameraSetupSlot>();
		slot.depthTextureMode = DepthTextureMode.Depth;
		// Sky and Overlay are children of the template; the slot lists them to render before and
		// after the player camera.
		slot.renderCamsBefore = new[] { Place<Camera>("Sky", template.gameObject) };
		slot.renderCamsAfter = new[] { Place<Camera>("Overlay", template.gameObject) };
		setup.AddComponent<CameraSetup>();
		var cam = Place<Camera>("PlayerCamera");
		cam.transform.position = new Vector3(3, 4, 5);
		// The camera that gets RTCamera is the one asserted to take the slot's settings.
		cam.gameObject.AddComponent<RTCamera>();
		var further = Place<CopyCameraSettings>("FurtherCamera");
		further.gameObject.AddComponent<Camera>();
		further.cameraToCopyFrom = cam;
		// With this set, the copy's near plane is expected to equal the source's far plane, 500,
		// and its pixel rect to match.
		further.copyFarToNearClippingPlane = true;
		// Running the Deeper trigger is expected to move cam's depth from 2 to 1.
		Place<graph.ChangeCameraDepthCommand>("Depth", Place("Deeper")).cam = cam;
		var deeper = GameObject.Find("Deeper").AddComponent<RTTrigger>();
		EngineLoop.RunFrame();

		Assert.Equal(new object[] { 2f, 500f, new Rect(0, 0, 0.5f, 1), CameraClearFlags.SolidColor, 1, DepthTextureMode.Depth },
			new object[] { cam.depth, cam.far, cam.rect, cam.clearFlags, cam.cullingMask, cam.depthTextureMode });
		Assert.Equal(500, further.camera.near);
		Assert.Equal(cam.pixelRect, further.camera.pixelRect);

		// Probes are added only after the setup frame, so only the explicit Render below is
		// logged.
		foreach (var c in new[] { cam, slot.renderCamsBefore[0], slot.renderCamsAfter[0] })
			c.gameObject.AddComponent<RenderOrderProbe>();
		// Rendering the one camera also renders the slot's before and after cameras around it,
		// giving Sky, PlayerCamera, Overlay.
		cam.Render();
		Assert.Equal(new[] { "Sky", "PlayerCamera", "Overlay" }, RenderOrderProbe.order);
		// The before camera is moved to the player camera's position, (3, 4, 5).
		Assert.Equal(cam.transform.position, slot.renderCamsBefore[0].transform.position);

		deeper.Execute();
		Assert.Equal(1, cam.depth);
	}

	[Fact]
	public void AQualityLevelActivatesItsPresetAndSetsEverySlotsDepthMode()
	{
		Place<Water>("Water");
		var setup = Place("CameraSetup");
		// Two slots, each with a camera, and the player camera with RTCamera; all three depth
		// modes are checked together.
		var slots = new[] { Place<CameraSetupSlot>("Main", setup), Place<CameraSetupSlot>("Map", setup) };
		foreach (var slot in slots)
			slot.gameObject.AddComponent<Camera>();
		setup.AddComponent<CameraSetup>();
		var cam = Place<Camera>("PlayerCamera");
		cam.gameObject.AddComponent<RTCamera>();
		var menu = Place("Menu");
		var fastest = Place<QualityLevel>("0_Fastest", menu);
		fastest.depthTextureMode = DepthTextureMode.None;
		fastest.waterQuality = 0;
		var good = Place<QualityLevel>("3_Good", menu);
		// Both presets start inactive, and after the first frame "3_Good" is expected on, with
		// Depth on every slot.
		fastest.gameObject.active = good.gameObject.active = false;
		menu.AddComponent<QualityManager>();
		// The level "Fastest" is expected to select the preset object "0_Fastest" when the
		// button's trigger runs.
		Place<SetQualityCommand>("ToFastest", Place("FastestButton")).level = "Fastest";
		var choose = GameObject.Find("FastestButton").AddComponent<RTTrigger>();
		EngineLoop.RunFrame();
		Assert.True(good.gameObject.active);
		Assert.Equal(new[] { DepthTextureMode.Depth, DepthTextureMode.Depth, DepthTextureMode.Depth },
			new[] { slots[0].depthTextureMode, slots[1].depthTextureMode, cam.depthTextureMode });

		choose.Execute();
		Assert.True(fastest.gameObject.active);
		Assert.Same(fastest, QualityLevel.Current);
		Assert.Equal(new[] { DepthTextureMode.None, DepthTextureMode.None, DepthTextureMode.None },
			new[] { slots[0].depthTextureMode, slots[1].depthTextureMode, cam.depthTextureMode });
		// Besides the depth modes, the fastest preset's water quality 0 reaches the water
		// instance.
		Assert.Equal(0, Water.Instance.quality);
	}

	[Fact]
	public void MissionsWithoutAnAutosaveAreLocked()
	{
		var manager = Place<RTSaveGameManager>("SaveGames");
		// Only the first mission has an autosave when the menu first shows.
		manager.SaveGame("RTAUTOSAVE#Kampagne1Mission1_2026");
		var menu = Place("Missions");
		// The menu stays inactive while its buttons and AdjustMission are set up; switching it on
		// makes the component judge the buttons.
		menu.active = false;
		var buttons = new GameObject[2];
		for (int i = 0; i < 2; i++)
		{
			buttons[i] = Place<UIButtonCommand>("Mission" + (i + 1), menu).gameObject;
			// Each button's label gets its mission's UILocalize key; a locked mission's key is
			// expected to become lockKey, an unlocked one's to stay.
			Place<UILabel>("Label", buttons[i]).gameObject.AddComponent<UILocalize>().key = "Kampagne1Mission" + (i + 1);
		}
		var adjust = menu.AddComponent<AdjustMission>();
		adjust.manager = manager;
		adjust.localizePrefix = "Kampagne1";
		adjust.lockKey = "Locked";
		adjust.buttons = buttons;
		menu.active = true;
		EngineLoop.RunFrame();

		var labels = menu.GetComponentsInChildren<UILabel>();
		// Mission 1 stays fully opaque with its own key and an enabled button; mission 2 is at
		// alpha 0.5, shows "Locked" and has its button disabled.
		Assert.Equal(new object[] { 1f, "Kampagne1Mission1", true, 0.5f, "Locked", false },
			new object[] { labels[0].alpha, labels[0].GetComponent<UILocalize>().key, buttons[0].GetComponent<UIButtonCommand>().enabled,
				labels[1].alpha, labels[1].GetComponent<UILocalize>().key, buttons[1].GetComponent<UIButtonCommand>().enabled });

		// Once the second mission has its autosave, the menu unlocks its button when it shows again.
		menu.active = false;
		// Saved while the menu is off; showing the menu again judges the buttons anew.
		manager.SaveGame("RTAUTOSAVE#Kampagne1Mission2_2026");
		menu.active = true;
		EngineLoop.RunFrame();
		// The second label gets its own key back in place of "Locked".
		Assert.Equal(new object[] { 1f, "Kampagne1Mission2", true },
			new object[] { labels[1].alpha, labels[1].GetComponent<UILocalize>().key, buttons[1].GetComponent<UIButtonCommand>().enabled });
	}
}
