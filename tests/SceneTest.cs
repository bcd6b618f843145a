using System.IO;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test builds its scene from nothing: no objects, time at 0, no saved preferences and empty
/// framework lists. Saved preferences go to a folder of their own.
/// </summary>
public abstract class SceneTest
{
	static SceneTest()
	{
		System.Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", Path.Combine(Path.GetTempPath(), "game-tests"));
		System.Environment.SetEnvironmentVariable("UNITY_DATA_PATH", Path.Combine(Path.GetDirectoryName(new System.Uri(typeof(SceneTest).Assembly.CodeBase).LocalPath), "Data"));
	}

	protected SceneTest()
	{
		EngineLoop.Reset();
		PlayerPrefs.DeleteAll();
		RTComponent.CleanUpStatics();
		RTTrigger.CleanUp();
		Command.CleanUp();
	}

	/// <summary>
	/// A new object under parent, as a designer places it in the scene.
	/// </summary>
	protected static GameObject Place(string name, GameObject parent = null)
	{
		var go = new GameObject(name);
		if (parent)
			go.transform.parent = parent.transform;
		return go;
	}

	protected static T Place<T>(string name, GameObject parent = null) where T : Component
	{
		return Place(name, parent).AddComponent<T>();
	}
}
