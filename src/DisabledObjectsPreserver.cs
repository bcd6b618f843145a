/*
 * Records the active state of each object under this transform, keyed by a slash-separated path
 * relative to it, and sets those states back later. The dictionary is mirrored into two parallel
 * lists so the snapshot survives Unity serialization, which does not store dictionaries.
 * initDictionary rebuilds the dictionary from those lists before any restore. Restoring resolves
 * each path with GetObjectFromPath and skips paths that no longer lead to a GameObject.
 */
using System.Collections.Generic;
using UnityEngine;
using System;


[ExecuteInEditMode()]
public class DisabledObjectsPreserver : RTComponent {

	public Dictionary<string, bool> objectStates = new Dictionary<string, bool>();

	public List<string> objectStatesKeys = new List<string>();
	public List<bool> objectStatesValues = new List<bool>();

	public bool restoreStatesOnInit = true;
	public bool restoreStatesOnEnable;

	public List<GameObject> objectsToExclude;

    /// <summary>
    /// The root gets the empty path and each child gets its parent's path plus '/' plus its name,
    /// e.g. '/Door/Hinge'. An excluded object is skipped along with its whole subtree. Siblings
    /// with the same name share a key, so the last one visited wins.
    /// </summary>
    public void preservedCurrentObjectState(Transform obj, string path) {
        if (objectsToExclude.Contains(obj.gameObject)) {
            return;
        }
        objectStates[path] = obj.gameObject.active;
        for (int i = 0; i < obj.GetChildCount(); i++) {
            Transform child = obj.GetChild(i);
            preservedCurrentObjectState(child, path + "/" + child.name);
        }
	}
	
	public void preservedCurrentObjectState() {
		objectStates.Clear ();
        preservedCurrentObjectState(transform, String.Empty);
		objectStatesKeys.Clear();
		objectStatesValues.Clear();
		// Keys and values are appended in the same order, so index i in both lists forms one
		// entry.
		foreach(string key in objectStates.Keys) {
			bool value = objectStates[key];
			objectStatesKeys.Add(key);
			objectStatesValues.Add(value);
		}
		Debug.Log ("DisabledObjectsPreserver " + RTBase.getName(this) + " now contains " + objectStates.Count + " object states.");
	}

	public void restoreObjectStates() {
		
		foreach(string keyPath in objectStates.Keys) {
			bool value = objectStates[keyPath];

            // The empty root path becomes a lone newline, which resolves to this object itself.
            string path = keyPath + "\n";
            object obj = GetObjectFromPath(path, transform);
            GameObject go = obj as GameObject;

            if(go==null)continue;

            go.active = value;
        }
	}

    /// <summary>
    /// Returns the text before the first delimiter and removes that text and the delimiter from
    /// str. The delimiter must be present.
    /// </summary>
    static public string parse(ref string str, string delimiter) {
        int delIdx = str.IndexOf(delimiter);
        string res = str.Substring(0, delIdx);
        str = str.Substring(delIdx + delimiter.Length);
        return res;
    }

    /// <summary>
    /// Splits at the first of several single characters and reports which one it found. For
    /// example, 'A/B\n' gives 'A' with delimiter '/' and leaves 'B\n' in str.
    /// </summary>
    static public string parse(ref string str, char[] delimiters,     out char delimiter) {
        int delIdx = str.IndexOfAny(delimiters);
        string res = str.Substring(0, delIdx);
        delimiter = str[delIdx];
        str = str.Substring(delIdx + 1);
        return res;
    }

    static Transform GetTransformSafe(GameObject go) {
        if (!go)
        {
            return null;
        }
        else {
         return go.transform ;
        }
    }


    /// <summary>
    /// For "/A/B" it finds child A, then recurses on "/B\n" from there. With no transform, the
    /// first name is searched at scene root. A missing name at any step gives null.
    /// </summary>
    static public object GetObjectFromPath(string path, Transform transform) {
        if (!path.EndsWith("\n")) {
            path += "\n";
        }
        if (path == string.Empty || path == "\n") {
            return transform ? transform.gameObject : null;
        }
        else if (path.StartsWith("/")) {
            parse(ref path, "/");
            char delimiter;
            string objName = parse(ref path, new char[] { '/', ':', '\n' }, out delimiter);
            var next = transform ? transform.FindChild(objName) : GetTransformSafe(GameObject.Find("/" + objName));
            // The found delimiter is put back in front of the rest. So '/B\n' recurses to the next
            // name, and a trailing '\n' ends at the found object. A ':' delimiter matches neither
            // branch and yields null.
            return next ? GetObjectFromPath(delimiter + path, next) : null;
        }
        return null;
    }



	void initDictionary () {
		objectStates.Clear();
		// Assumes both lists have the same length. A repeated key keeps its last value.
		for(int i=0; i < objectStatesKeys.Count; i++) {
			string key = objectStatesKeys[i];
			bool value = objectStatesValues[i];
			objectStates[key] = value;
		}
	}

    /// <summary>
    /// Init restores by default, while Enable restores only when restoreStatesOnEnable is set. Both
    /// rebuild the dictionary from the serialized lists first.
    /// </summary>
    protected override void Init() {
        base.Init();
        initDictionary();
        if (restoreStatesOnInit) {
            restoreObjectStates();
        }
    }

    protected override void Enable() {
        base.Enable();
        initDictionary();
        if (restoreStatesOnEnable) {
            restoreObjectStates();
        }
    }

    public void Restore() {
        initDictionary();
        restoreObjectStates();
    }
}
