// Stand-in for the Unity engine (UnityEngine): ScriptableObject, a script object that lives outside the scene.
using System;

namespace UnityEngine
{
	/// <summary>A data object of the game's own class; CreateInstance sends it Awake and OnEnable.</summary>
	public class ScriptableObject : Object
	{
		public static ScriptableObject CreateInstance(Type type)
		{
			var instance = (ScriptableObject)Activator.CreateInstance(type, true);
			Messages.Send(instance, "Awake");
			Messages.Send(instance, "OnEnable");
			return instance;
		}
	}
}
