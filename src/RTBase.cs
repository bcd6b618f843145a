/*
 * Base MonoBehaviour with helpers for the Unity scene hierarchy: naming, finding or creating
 * GameObjects, children and components, walking ancestor chains, destroying references, and
 * level-filtered logging. The "need" helpers look up first and create only when nothing is found,
 * so repeated calls return the same object. Logging passes through isDebug, which requires the
 * per-object debug flag and a level at or above both the global and the per-object threshold. log
 * then sends Error to LogError, Important to LogWarning and lower levels to Log. ReplaceReferences
 * and NameGameobject are empty virtual hooks for subclasses.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


//*********************************************************************
//	RTBase: Base Component for all custom scripting in this project 
//				 (1. Evades the "name of component gameObject", 
//				 2. Implements GetComponent for Components in ancestors)
//*********************************************************************
public class RTBase : MonoBehaviour
{
	/// <summary>
	/// Cache filled on the first read of the transform property.
	/// </summary>
	private Transform _transform;
	public NamingBase namingBase = new NamingBase();
	public DebugBase debugBase = new DebugBase();

	[Serializable]
	public class NamingBase
	{
		public string order = String.Empty;
		public string prefix = String.Empty;
		public string uniqueEnding = String.Empty;
		public string fullName = String.Empty;
	}

	/// <summary>
	/// Thresholds compare by declared order, All lowest and None highest, so a threshold of None
	/// silences even Error.
	/// </summary>
	public enum DebugLevel
	{
		All,
		Detail,
		Rough,
		Important,
		Error,
		None
	}

	[Serializable]
	public class DebugBase
	{
		public bool debug;
		public DebugLevel debugLevel;
		public bool logTime;
		public bool logObjectName;
	}

	/// <summary>
	/// Shared by every RTBase; the default lets all levels through, but each object's
	/// debugBase.debug must still be true.
	/// </summary>
	public static DebugLevel globalDebugLevel = DebugLevel.All;

	public virtual void ReplaceReferences(ReferenceRepository refRep)
	{
	}

	public virtual void NameGameobject()
	{
	}

	public static string getName(UnityEngine.Object obj)
	{
		// A destroyed Unity object also tests false here and yields "<Null>"; objects that are
		// neither GameObject nor Component give "<Unknown>".
		if (!obj)
			return "<Null>";
		if (obj is GameObject)
			return (obj as GameObject).name;
		if (obj is Component)
			return (obj as Component).gameObject.name;
		return "<Unknown>";
	}

	public static string getFullName(UnityEngine.Object obj)
	{
		if (!obj)
			return "<Null>";
		if (obj is GameObject)
		{
			var parentTransform = (obj as GameObject).transform.parent;
			// Recurses up the parents, so "Arm" under "Body" under root "Player" gives
			// "Player/Body/Arm".
			return (parentTransform ? getFullName(parentTransform.gameObject) + "/" : String.Empty) + (obj as GameObject).name;
		}
		if (obj is Component)
		{
			var parentTransform = (obj as Component).gameObject.transform.parent;
			return (parentTransform ? getFullName(parentTransform.gameObject) + "/" : String.Empty) + (obj as Component).gameObject.name;
		}
		return "<Unknown>";
	}

	public static GameObject getGameObject(UnityEngine.Object obj)
	{
		if (!obj)
			return null;
		if (obj is GameObject)
			return obj as GameObject;
		if (obj is Component)
			return (obj as Component).gameObject;
		return null;
	}

	public static GameObject needGameObjectByName(string name)
	{
		// GameObject.Find returns only active objects, so an inactive object of this name leads to
		// a new one being created.
		var go = GameObject.Find(name);
		if (!go)
			go = new GameObject(name);
		return go;
	}

	public static bool needGameObjectByName(string name, out GameObject go)
	{
		go = GameObject.Find(name);
		if (!go)
		{
			go = new GameObject(name);
			// The return value is true only when a new object was created.
			return true;
		}
		return false;
	}

	public static GameObject needChildByName(UnityEngine.Object parent, string name)
	{
		// parent must be a GameObject or Component; otherwise parentGO is null and the next line
		// throws.
		var parentGO = getGameObject(parent);
		var child = parentGO.transform.FindChild(name);
		if (!child)
		{
			child = new GameObject(name).transform;
			child.parent = parentGO.transform;
		}
		return child.gameObject;
	}

	public static bool needChildByName(UnityEngine.Object parent, string name, out GameObject go)
	{
		var parentGO = getGameObject(parent);
		var child = parentGO.transform.FindChild(name);
		if (!child)
		{
			child = new GameObject(name).transform;
			child.parent = parentGO.transform;
			go = child.gameObject;
			return true;
		}
		go = child.gameObject;
		return false;
	}

	public static Component NeedComponent(Type type, UnityEngine.Object obj)
	{
		var go = getGameObject(obj);
		var comp = go.GetComponent(type);
		if (comp)
			return comp;
		return go.AddComponent(type);
	}

	public static T NeedComponent<T>(UnityEngine.Object obj) where T : Component
	{
		var go = getGameObject(obj);
		var comp = go.GetComponent<T>();
		if (comp)
			return comp;
		return go.AddComponent<T>();
	}

	//Evades the "name of component gameObject" and implements GetComponent for Components in ancestors
	public static T GetComponentInAncestor<T>(UnityEngine.Object go) where T : Component
	{
		// Accepts a GameObject or Component and searches the object itself before its ancestors;
		// any other input returns null.
		var parentTrans = (go is GameObject) ? (go as GameObject).transform : ((go is Component) ? (go as Component).transform : null);
		while (parentTrans)
		{
			var comp = parentTrans.GetComponent<T>();
			if (comp)
				return comp;
			parentTrans = parentTrans.parent;
		}
		return null;
	}

	public static void Kill<T>(ref T obj) where T : UnityEngine.Object
	{
		// Unity's equality treats destroyed objects as null, so they are skipped; Destroy is
		// deferred until the end of the frame, while the caller's variable is cleared at once.
		if (obj == null)
			return;
		GameObject.Destroy(obj);
		obj = null;

	}

	public static void KillImmediate<T>(ref T obj) where T : UnityEngine.Object
	{
		if (obj == null)
			return;
		GameObject.DestroyImmediate(obj);
		obj = null;

	}

	/// <summary>
	/// Hides MonoBehaviour.transform with a cached copy; only calls made through an RTBase-typed
	/// reference use the cache.
	/// </summary>
	public new Transform transform
	{
		get
		{
			if (this._transform == null)
				this._transform = base.transform;
			return this._transform;
		}
	}

	protected bool isDebug(DebugLevel level)
	{
		// Example: debug on, global All, object level Important; Rough fails the last check, while
		// Important and Error pass.
		if (!debugBase.debug)
		{
			return false;
		}
		if (level < globalDebugLevel)
		{
			return false;
		}
		if (level < debugBase.debugLevel)
		{
			return false;
		}
		return true;
	}

	protected void logError(object message)
	{
		log(DebugLevel.Error, message);
	}

	protected void logWarning(object message)
	{
		log(DebugLevel.Important, message);
	}
	
	public void log(object message)
	{
		log(DebugLevel.Rough, message);
	}

	protected string getLogPrefix()
	{
		var res = string.Empty;
		if (debugBase.logTime)
		{
			// With both flags set, the prefix looks like "12.5: Door: ".
			res += Time.time + ": ";
		}
		if (debugBase.logObjectName)
		{
			res += gameObject.name + ": ";
		}
		return res;
	}

	protected void log(DebugLevel level, object message)
	{
		if (isDebug(level))
		{
			if (level >= DebugLevel.Error)
				Debug.LogError(getLogPrefix() + message, this);
			else if (level >= DebugLevel.Important)
				Debug.LogWarning(getLogPrefix() + message,this);
			else
				Debug.Log(getLogPrefix() + message, this);
		}
	}

	public string FullName()
	{
		string fullName = gameObject.name;
		// Builds the same slash-separated path as getFullName, but iteratively.
		for (Transform parentTransform = transform.parent; parentTransform; parentTransform = parentTransform.parent)
			fullName = parentTransform.gameObject.name + "/" + fullName;
		return fullName;
	}

	public Component NeedComponent(Type type)
	{
		var comp = gameObject.GetComponent(type);
		if (comp)
			return comp;
		return gameObject.AddComponent(type);
	}

	public T NeedComponent<T>() where T : Component
	{
		var comp = gameObject.GetComponent<T>();
		if (comp)
			return comp;
		return gameObject.AddComponent<T>();
	}

	public Component NeedChildComponent(Type type, string childNameIfCreated)
	{
		// GetComponentInChildren includes this GameObject; a new child named childNameIfCreated is
		// created only when nothing is found.
		var comp = transform.GetComponentInChildren(type);
		if (comp)
			return comp;
		return new GameObject(childNameIfCreated) { transform = { parent = transform } }.AddComponent(type);
	}

	public T NeedComponent<T>(string childNameIfCreated) where T : Component
	{
		var comp = transform.GetComponentInChildren<T>();
		if (comp)
			return comp;
		return new GameObject(childNameIfCreated) { transform = { parent = transform } }.AddComponent<T>();
	}

	public GameObject needChildByName(string name)
	{
		var child = transform.FindChild(name);
		if (!child)
		{
			child = new GameObject(name).transform;
			child.parent = transform;
		}
		return child.gameObject;
	}

	public T FindChild<T>(string name = null) where T : Component
	{
		for (int i = 0; i < transform.childCount; i++)
		{
			// Checks only direct children, in child order, and returns the first whose component
			// matches and whose name equals name when one is given.
			var comp = transform.GetChild(i).GetComponent<T>();
			if (comp != null)
			{
				if (name == null || comp.gameObject.name.Equals(name))
				{
					return comp;
				}
			}
		}
		return null;
	}

	public T[] FindChildren<T>() where T : Component
	{
		return Util.FindChildren<T>(gameObject);
	}


	public bool HasAncestor(GameObject ancestor)
	{
		return HasAncestor(ancestor, gameObject);
	}

	public bool HasAncestor(GameObject ancestor, GameObject go)
	{
		// Counts go itself as its own ancestor, then recurses through parents until the root.
		if (ancestor == go)
			return true;
		if (go.transform.parent == null)
			return false;
		return HasAncestor(ancestor, go.transform.parent.gameObject);
	}

	//Evades the "name of component gameObject" and implements GetComponent for Components in ancestors
	public T FindParent<T>() where T : Component
	{
		// Starts at the parent, so components on this GameObject are skipped, unlike
		// GetComponentInAncestor below, which starts at itself.
		for (Transform parentTransform = transform.parent; parentTransform; parentTransform = parentTransform.parent)
		{
			var comp = parentTransform.GetComponent<T>();
			if (comp)
				return comp;
		}
		return null;
	}

	//Evades the "name of component gameObject" and implements GetComponent for Components in ancestors
	public T GetComponentInAncestor<T>() where T : Component
	{
		for (Transform parentTransform = transform; parentTransform; parentTransform = parentTransform.parent)
		{
			var comp = parentTransform.GetComponent<T>();
			if (comp)
				return comp;
		}
		return null;
	}

	public T getRef<T>() where T : Component
	{
		// Forwards to Ref.get.
		return Ref.get<T>(this);
	}

	public Component getRef()
	{
		return Ref.get(this);
	}
}
