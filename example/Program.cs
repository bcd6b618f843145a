using System;
using System.IO;
using UnityEngine;

/// <summary>
/// The start: does the engine's part. It builds one scene from the game's components, as a scene
/// file would place them, runs the engine loop for a few seconds of game time and prints what the
/// scene's components did.
/// </summary>
public static partial class Program
{
	internal static GameObject Place(string name, GameObject parent = null)
	{
		var go = new GameObject(name);
		if (parent)
			go.transform.parent = parent.transform;
		return go;
	}

	public static int Main()
	{
		var folder = Path.GetDirectoryName(typeof(Program).Assembly.Location);
		Environment.SetEnvironmentVariable("UNITY_DATA_PATH", Path.Combine(folder, "Data"));
		Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", Path.Combine(folder, "persistent"));

		// The game starts behind the demo check, with the date the build carries.
		var level = Place("Level");
		level.AddComponent<DemoVersion>().detectDatePutback = true;
		Place("Orientation", level).AddComponent<DeviceOrientationHandler>();

		// A buoy drifts; a marker follows it; a container keeps paths to both.
		var harbour = Place("Harbour", level);
		harbour.AddComponent<DynamicReferencesContainer>();
		var buoy = Place("Buoy", harbour);
		var drift = buoy.AddComponent<Rigidbody>();
		drift.useGravity = false;
		drift.velocity = new Vector3(1, 0, 0.5f);
		var marker = Place("Marker", level).AddComponent<TakePositionBehaviour>();
		marker.target = buoy.transform;
		var onPc = Place("OnThisPlatform", level).AddComponent<PlatformCondition>();
		onPc.platforms = new[] { PlatformCondition.Platform.Webplayer };

		// The other parts of the scene (each in its own file of this partial class).
		BuildFlags(level);
		BuildConversation(level);
		BuildSave(level);
		BuildMenu(level);
		BuildRendering(level);
		BuildShip(level);

		Input.deviceOrientation = DeviceOrientation.LandscapeRight;
		EngineLoop.RunSeconds(3);
		if (EngineLoop.QuitRequested)
		{
			Console.WriteLine("The demo period is over: the game quit.");
			return 0;
		}

		Console.WriteLine("After {0:0.00} s of game time ({1} frames):", Time.time, Time.frameCount);
		Console.WriteLine("  buoy at {0}, marker at {1}", buoy.transform.position, marker.transform.position);
		Console.WriteLine("  path of the marker: {0}", DynamicReferencesContainer.GetObjectPath(marker));
		Console.WriteLine("  path of the buoy's rigidbody: {0}", DynamicReferencesContainer.GetObjectPath(drift));
		Console.WriteLine("  platform condition (web player or Linux) holds: {0}", onPc.CheckFulfilled());
		Console.WriteLine("  screen orientation: {0}", Screen.orientation);
		// What the other parts did.
		ReportFlags();
		ReportConversation();
		ReportSave();
		ReportMenu();
		ReportRendering();
		ReportShip();
		return 0;
	}
}
