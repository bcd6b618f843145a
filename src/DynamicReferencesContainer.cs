/*
 * Records, as path strings, the GameObject and Component references that public fields under this
 * object hold to targets outside it, and writes them back later by resolving those paths. A path
 * is built from segments ended by '\n': "[name]" looks up a registered container, "/name" a child
 * or scene root, ":Type" or ":Type#n" a component, ".field" a field and "#i" a list element.
 * updateContainedReferences walks the hierarchy into two parallel key/value lists, initDictionary
 * reloads them, and updateReferences resolves each value and assigns it at its key. Awake, Init
 * and Enable register the container, then let every found container refresh references into it.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Reflection;
using System.Collections.Generic;

[ExecuteInEditMode]
public class DynamicReferencesContainer : RTComponent {
	/// <summary>
	/// Registry key and "[name]" path prefix; when null or empty, getName falls back to the
	/// GameObject name.
	/// </summary>
	public string name;
	public bool updateOnAwake = false;
	private bool awakened = false; // Don't update in init without this
	
	public bool updateOnInit = true;
	public bool updateOnEnable = true;
	
	/// <summary>
	/// Serialized copy of containedReferences: key i pairs with value i, so both lists must stay
	/// the same length. Keys are paths relative to this transform, such as ":Script.target" or
	/// "/Child:Script.list#0".
	/// </summary>
	public List<string> containedReferencesKeys = new List<string>();
	public List<string> containedReferencesValues = new List<string>();
	/// <summary>
	/// Live lookup rebuilt from the two lists by initDictionary.
	/// </summary>
	private Dictionary<string, string> containedReferences = new Dictionary<string, string>();
	
	/// <summary>
	/// Containers by getName, shared by all instances and used to resolve "[name]" segments; a
	/// later container with the same name replaces the entry, and entries stay until CleanUp.
	/// </summary>
	public static Dictionary<string, DynamicReferencesContainer> referenceContainers = new Dictionary<string, DynamicReferencesContainer>();
	
	/// <summary>
	/// Returns the text before the first delimiter and leaves str holding the rest: "Door:Lock\n"
	/// with ":" returns "Door" and leaves "Lock\n". Without the delimiter IndexOf gives -1 and
	/// Substring throws, so paths get a '\n' terminator before parsing.
	/// </summary>
	public static string parse(ref string str, string delimiter) {
		int i = str.IndexOf(delimiter);
		string ret = str.Substring(0, i);
		str = str.Substring(i + delimiter.Length);
		return ret;
	}
	/// <summary>
	/// Same split on the first of several chars, also reporting which char ended the segment so the
	/// caller can choose its next step.
	/// </summary>
	public static string parse(ref string str, char[] delimiters, out char delimiter) {
		int i = str.IndexOfAny(delimiters);
		string ret = str.Substring(0, i);
		delimiter = str[i];
		str = str.Substring(i + 1);
		return ret;
	}
	
	public static object GetObjectFromPath(string path) {
		return GetObjectFromPath(path, null);
	}
	
	private static UnityEngine.Transform GetTransformSafe(UnityEngine.GameObject go) {
		return go ? go.transform : null;
	}
	
	/// <summary>
	/// Walks a field path such as "items#2.target\n" by reflection on public fields: field items is
	/// read as an IList, element 2 taken, and "target\n" resolved inside it. A missing field, a
	/// non-list before '#', an unparsable or too large index, or a null along the way gives null.
	/// </summary>
	private static object getReferenceInObject(string relPath, object obj, UnityEngine.Object reference) {
		if (obj == null)
			return null;
		
		char delimiter;
		string id = DynamicReferencesContainer.parse(ref relPath, new char[]{'.', '#', '\n'}, out delimiter);
		FieldInfo fi = obj.GetType().GetField(id);
		if (delimiter == '#') {
			IList list = fi != null ? fi.GetValue(obj) as IList : null;
			if (list == null)
				return null;
			string indexString = DynamicReferencesContainer.parse(ref relPath, new char[]{'.', '\n'}, out delimiter);
			int index;
			if (!int.TryParse(indexString, out index)) // ".Message#Ressources.Debris.score\n"
				return null;
			if (list.Count < (index + 1)) {
				Debug.LogWarning("List Size too small for reference: " + indexString, reference);
				return null;
			}
			if (delimiter == '\n') {
				return list[index];
			} else if (delimiter == '.') {
				return DynamicReferencesContainer.getReferenceInObject(relPath, list[index], reference);
			}
		} else {
			if (delimiter == '\n') {
				return fi != null ? fi.GetValue(obj) : null;
			} else if (delimiter == '.') {
				return DynamicReferencesContainer.getReferenceInObject(relPath, fi != null ? fi.GetValue(obj) : null, reference);
			}
		}
		return null;
	}
	
	/**
	 * parse(str, delim, out delim_used) same as str.Split() but custom behaviour
	 * obj = transform:Packet#415:Block.position#5
	 * path = :Block.position#5
	 */
	public static object GetObjectFromPath(string path, UnityEngine.Transform transform) {
		if (!path.EndsWith("\n")) {
			path += "\n";
			// The obvious alternative would be to allways terminate the part and isert '\n' at the right places, but this would change the existing behaviour of overriding members after the marked position, and would force us to work through all existing containers and fix thos
		}
		// "\n" alone names the transform itself, so its GameObject is returned.
		if (path == string.Empty || path == "\n") {
			// "transform"
			return transform ? transform.gameObject : null;
		}
		// "[Level]/Door:Lock\n" fetches container Level from the registry and resolves
		// "/Door:Lock\n" under its transform.
		if (path.StartsWith("[")) {
			DynamicReferencesContainer.parse(ref path, "[");
			string containerName = DynamicReferencesContainer.parse(ref path, "]");
			if (!DynamicReferencesContainer.referenceContainers.ContainsKey(containerName))
				return null;
			DynamicReferencesContainer container = DynamicReferencesContainer.referenceContainers[containerName];
			// The Unity null check also catches a registered container whose object was destroyed.
			return container ? DynamicReferencesContainer.GetObjectFromPath(path, container.transform) : null;
		} else if (path.StartsWith("/")) {
			DynamicReferencesContainer.parse(ref path, "/");
			char c;
			string objName = DynamicReferencesContainer.parse(ref path, new char[]{'/', ':', '.', '\n'}, out c);
			// With a transform the name must be a direct child; without one it must be a scene
			// root found through GameObject.Find.
			UnityEngine.Transform myTransform = transform ? transform.FindChild(objName) : GetTransformSafe(UnityEngine.GameObject.Find("/" + objName));
			// The consumed delimiter is put back so the next call sees its segment prefix:
			// "/A/B:S\n" recurses as "/B:S\n" under A. A missing name gives null.
			return myTransform ? GetObjectFromPath(c + path, myTransform) : null;
		} else if (path.StartsWith(":")) {
			DynamicReferencesContainer.parse(ref path, ":");
			char c;
			string typeName = DynamicReferencesContainer.parse(ref path, new char[]{'.', '\n'}, out c);
			Component comp = null;
			if (typeName.Contains("#")) {
				string number = typeName;
				typeName = DynamicReferencesContainer.parse(ref number, "#");
				Component[] comps = transform ? transform.GetComponents<Component>() : new Component[0];
				// "#n" counts matches from 1 in GetComponents order, so "#2" is the second
				// component of that type, the same numbering the scan writes. A non-numeric n
				// throws; null entries of missing scripts are skipped, as the scan skips them.
				int i = int.Parse(number);
				for (int j = 0; j < comps.Length; j++) {
					if (comps[j] && comps[j].GetType().Name.Equals(typeName)) {
						if (--i == 0) {
							comp = comps[j];
						}
					}
				}
			} else {
				// Without "#n", GetComponent by type name returns the first match.
				comp = transform ? transform.GetComponent(typeName) : null;
			}
			if (c == '\n') {
				// returns just "component" (:Script or :Script2 or :Script#2)
				return transform ? comp : null;
			} else if (c == '.') {
				return transform ? DynamicReferencesContainer.getReferenceInObject(path, comp, comp) : null;
			}
		} else if (path.StartsWith(".")) {
			DynamicReferencesContainer.parse(ref path, ".");
			return transform ? DynamicReferencesContainer.getReferenceInObject(path, transform.gameObject, transform.gameObject) : null;
		}
		return null;
	}
	
	/// <summary>
	/// Inverse of GetObjectFromPath, without the '\n': a GameObject holding a container becomes
	/// "[name]", otherwise its parent's path plus "/name", so Lock on Door under root Level, with
	/// no container on either, gives "/Level/Door:Lock". Null or destroyed objects and other types
	/// give an empty string.
	/// </summary>
	public static string GetObjectPath(object obj) {
		if (obj == null)
			return string.Empty;
		if (obj is GameObject) {
			GameObject go = obj as GameObject;
			if (!go) {
				return string.Empty;
			}
			DynamicReferencesContainer cont = go.GetComponent<DynamicReferencesContainer>();
			if (cont && cont.useAsRoot()) {
				return "[" + cont.getName() + "]";
			}
			UnityEngine.Transform p = go.transform.parent;
			return p ? GetObjectPath(p.gameObject) + "/" + go.name : "/" + go.name;
		} else if (obj is Component) {
			Component comp = obj as Component;
			if (!comp) {
				return string.Empty;
			}
			DynamicReferencesContainer cont = comp as DynamicReferencesContainer;
			if (cont && cont.useAsRoot()) {
				// A container component is addressed through its own registry name.
				return "[" + cont.getName() + "]:" + comp.GetType().Name;
			}
			return GetObjectPath(comp.gameObject) + ":" + GetComponentName(comp);
		}
		return string.Empty;
	}

	/// <summary>
	/// The component's type name; a later component of the same type gets "#n", counted from 1 as
	/// GetObjectFromPath counts, so a path resolves to this component and not the first of its type.
	/// </summary>
	public static string GetComponentName(Component comp) {
		int n = 0;
		foreach (Component c in comp.GetComponents<Component>()) {
			if (c && c.GetType() == comp.GetType()) {
				n++;
			}
			// Counting stops at comp itself, so later components of the same type do not raise n.
			if (c == comp) {
				break;
			}
		}
		return comp.GetType().Name + (n > 1 ? "#" + n : string.Empty);
	}
	
	/// <summary>
	/// Stores key -&gt; path of val unless the target carries DontUseAsReferenceTarget, has no
	/// path, or lies under this container's own "[name]". The first value for a key wins; a repeat
	/// logs an error unless append is set, and repeats come from sibling GameObjects sharing a
	/// name, since keys are built from names.
	/// </summary>
	private static void setContainedReference(DynamicReferencesContainer container, string key, object val, UnityEngine.Object reference, bool append) {
		if (val is GameObject && (val as GameObject) && (val as GameObject).GetComponent<DontUseAsReferenceTarget>()) {
			return;
		}
		if (val is Component && (val as Component) && (val as Component).GetComponent<DontUseAsReferenceTarget>()) {
			return;
		}
		string value = DynamicReferencesContainer.GetObjectPath(val);
		if (value != string.Empty && !value.StartsWith("[" + container.getName() + "]")) {
			if (!container.containedReferences.ContainsKey(key)) {
				container.containedReferences[key] = value;
			} else if (!append) {
				Debug.LogError("Duplicate reference path! Please use unique GameObject names! " + key, reference);
			}
		}
	}
	
	/// <summary>
	/// Scans public instance fields of obj, extending prefix with ".field" and "#i" for list
	/// elements, recording GameObject and Component values and descending into nested serializable
	/// class instances, so references inside them get keys such as ":Script.settings.target".
	/// </summary>
	private static void updateContainedReferencesForObject(DynamicReferencesContainer container, object obj, string prefix, UnityEngine.Object reference, bool append) {
		FieldInfo[] fields = obj.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance);
		foreach(FieldInfo field in fields) {
			object val = field.GetValue(obj);
			string path = prefix + "." + field.Name;
			if (val is GameObject || val is Component) {
				DynamicReferencesContainer.setContainedReference(container, path, val, reference, append);
			}
			if (val is IList) {
				IList list = val as IList;
				for (int i = 0; i < list.Count; ++i) {
					object o = list[i];
					if (o is GameObject || o is Component) {
						DynamicReferencesContainer.setContainedReference(container, path + "#" + i, list[i], reference, append);
					}
					if (o != null && o.GetType().IsSerializable && (o.GetType().IsClass) && o.GetType().IsNested) {
						DynamicReferencesContainer.updateContainedReferencesForObject(container, o, path + "#" + i, reference, append);
					}
				}
			}
			if (val != null && val.GetType().IsSerializable && (val.GetType().IsClass) && val.GetType().IsNested) {
				DynamicReferencesContainer.updateContainedReferencesForObject(container, val, path, reference, append);
			}
		}
	}
	
	/// <summary>
	/// Builds keys for each component on obj and its descendants: the first of a type is ":Type", a
	/// second ":Type#2", matching GetComponentName, and each child adds "/childName".
	/// </summary>
	private static void updateContainedReferences(DynamicReferencesContainer container, UnityEngine.Transform obj, string prefix, bool append=false) {
		Component[] comps = obj.GetComponents(typeof(Component));
		Dictionary<Type, int> types = new Dictionary<Type, int>();
		foreach (Component comp in comps) {
			// Null entries left by missing scripts are skipped, keeping the numbering equal to
			// GetObjectFromPath's.
			if (!comp) {
				continue;
			}
			string path = prefix + ":" + comp.GetType().Name;
			if (types.ContainsKey(comp.GetType())) {
				types[comp.GetType()]++;
				path += "#" + types[comp.GetType()]; // Just a warning: # is referenceing the nth component of a given type now
			} else {
				types[comp.GetType()] = 1;
			}
			DynamicReferencesContainer.updateContainedReferencesForObject(container, comp, path, comp, append);
		}
		for (int i = 0; i < obj.GetChildCount(); ++i) {
			UnityEngine.Transform child = obj.GetChild(i);
			// A child holding its own container is left, with its whole subtree, to that
			// container.
			if (child.GetComponent<DynamicReferencesContainer>()) {
				continue;
			}
			DynamicReferencesContainer.updateContainedReferences(container, child, prefix + "/" + child.name, append);
		}
	}
	
	private static object getReference(DynamicReferencesContainer container, UnityEngine.Transform obj, string prefix, DynamicReferencesContainer updateOnlyReferencesTo, string key) {
		if (container.containedReferences.ContainsKey(key)) {
			string reference = container.containedReferences[key];
			if (updateOnlyReferencesTo == null || reference.StartsWith("[" + updateOnlyReferencesTo.getName() + "]")) {
				object o = DynamicReferencesContainer.GetObjectFromPath(reference + "\n", obj.root);
				if (o != null) {
					return o;
				}
			}
		}
		return null;
	}
	
	private static void updateReferences(DynamicReferencesContainer container, UnityEngine.Transform obj, string prefix, DynamicReferencesContainer updateOnlyReferencesTo) {
		Component[] comps = obj.GetComponents(typeof(Component));
		foreach (Component comp in comps) {
			FieldInfo[] fields = comp.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance);
			foreach(FieldInfo field in fields) {
				object val = field.GetValue(comp);
				string path = prefix + ":" + comp.GetType().Name + "." + field.Name;
				if (val is GameObject || val is Component) {
					object o = getReference(container, obj, prefix, updateOnlyReferencesTo, path);
					if (o != null) {
						field.SetValue(comp, o);
					}
				}
				if (val is IList) {
					IList list = val as IList;
					for (int i = 0; i < list.Count; ++i) {
						object o = getReference(container, obj, prefix, updateOnlyReferencesTo, path + "#" + i);
						if (o != null) {
							list[i] = o;
						}
					}
				}
			}
		}
		for (int i = 0; i < obj.GetChildCount(); ++i) {
			UnityEngine.Transform child = obj.GetChild(i);
			updateReferences(container, child, prefix + "/" + child.name, updateOnlyReferencesTo);
		}
	}
	
	/// <summary>
	/// Returns the live dictionary, so changes made by the caller affect this container.
	/// </summary>
	public Dictionary<string, string> getContainedReferences() {
		return containedReferences;
	}
	
	/// <summary>
	/// Rebuilds the lookup from the serialized lists; a later duplicate key overwrites an earlier
	/// one, and a values list shorter than the keys list throws.
	/// </summary>
	private void initDictionary() {
		containedReferences.Clear();
		for (int i = 0; i < containedReferencesKeys.Count; ++i) {
			string s = containedReferencesKeys[i];
			string r = containedReferencesValues[i];
			containedReferences[s] = r;
		}
	}
	
	void Awake() {
		awakened = true;
		
		// Registering comes before the refresh passes, because resolving "[name]" paths needs this
		// entry.
		referenceContainers[this.getName()] = this;
		initDictionary();
		if (updateOnAwake) {
			this.updateReferences();
		}
		
		// If multiple DRC are awake, their children are checked agains their name and not container name
		UnityEngine.Object[] containers = GameObject.FindObjectsOfType( typeof (DynamicReferencesContainer) );
		// Each container found resolves only its values starting with this container's "[name]",
		// which could not resolve before this one registered.
		foreach(UnityEngine.Object container in containers) {
			(container as DynamicReferencesContainer).updateReferences(this);
		}
	}

	protected override void Init() {
		base.Init();
		if (!awakened) {
			return;
		}
		referenceContainers[this.getName()] = this;
		initDictionary();
		if (updateOnInit) {
			this.updateReferences();
		}
		
		// If multiple DRC are awake, their children are checked agains their name and not container name
		UnityEngine.Object[] containers = GameObject.FindObjectsOfType( typeof (DynamicReferencesContainer) );
		foreach(UnityEngine.Object container in containers) {
			(container as DynamicReferencesContainer).updateReferences(this);
		}
	}

	protected override void Enable() {
		base.Enable();
		// Unlike Init, there is no awakened check here.
		referenceContainers[this.getName()] = this;
		initDictionary();
		if (updateOnEnable) {
			this.updateReferences();
		}
		
		// If multiple DRC are awake, their children are checked agains their name and not container name
		UnityEngine.Object[] containers = GameObject.FindObjectsOfType( typeof (DynamicReferencesContainer) );
		foreach(UnityEngine.Object container in containers) {
			(container as DynamicReferencesContainer).updateReferences(this);
		}
	}
	
	public string getName() {
		return name != null && name != string.Empty ? name : gameObject.name;
	}
	
	/// <summary>
	/// Returns true, so GetObjectPath treats every container as a path root.
	/// </summary>
	public bool useAsRoot() {
		return true;
	}
	
	/// <summary>
	/// Rescans the hierarchy and rewrites both serialized lists from the dictionary. With append,
	/// existing keys stay and new ones are added; without it the dictionary starts empty.
	/// </summary>
	public void updateContainedReferences(bool append=false) {
		referenceContainers[this.getName()] = this;
		if (!append) {
			containedReferences.Clear();
		}
		// Get Contained References
		DynamicReferencesContainer.updateContainedReferences(this, transform, string.Empty, append);
		
		// Unity does not serialize Dictionary, so the parallel lists are what persist.
		containedReferencesKeys.Clear();
		containedReferencesValues.Clear();
		foreach (string key in containedReferences.Keys) {
			string val = containedReferences[key];
			containedReferencesKeys.Add(key);
			containedReferencesValues.Add(val);
		}
		Debug.Log("DynamicReferencesContainer " + getName() + " now contains " + containedReferences.Count + " external references.");
	}
	
	public void updateReferences() {
		this.updateReferences(null);
	}
	
	/// <summary>
	/// Pads with nulls so that index minSize-1 exists.
	/// </summary>
	private static void EnsureListSize(IList list, int minSize) {
		while(list.Count < minSize) {
			list.Add(null);
		}
	}
	/// <summary>
	/// Writes value at a field path, mirroring getReferenceInObject: "items#3\n" sets element 3 of
	/// field items, first padding the list with nulls if it held fewer than four. A missing field
	/// or list, a null along the way, or an unparsable index drops the write without notice.
	/// </summary>
	private void updateReference(string relPath, object obj, object value, UnityEngine.Object reference) {
		if (obj == null)
			return;
		
		char delimiter;
		string id = DynamicReferencesContainer.parse(ref relPath, new char[]{'.', '#', '\n'}, out delimiter);
		FieldInfo fi = obj.GetType().GetField(id);
		if (delimiter == '#') {
			IList list = fi != null ? fi.GetValue(obj) as IList : null;
			if (list == null)
				return;
			string indexString = DynamicReferencesContainer.parse(ref relPath, new char[]{'.', '\n'}, out delimiter);
			int index;
			if (!int.TryParse(indexString, out index))
				return;
			if (list.Count < (index + 1)) {
				DynamicReferencesContainer.EnsureListSize(list, index + 1);
			}
			if (delimiter == '\n') {
				list[index] = value;
			} else if (delimiter == '.') {
				updateReference(relPath, list[index], value, reference);
			}
		} else {
			if (delimiter == '\n') {
				if (fi != null)
					fi.SetValue(obj, value);
			} else if (delimiter == '.') {
				updateReference(relPath, fi != null ? fi.GetValue(obj) : null, value, reference);
			}
		}
	}
	
	/// <summary>
	/// Each value is resolved from the registry or scene roots; the key is split at its first '.',
	/// so "/Door:Lock.target#0" gives target "/Door:Lock" under this transform and field path
	/// "target#0\n", where the object is written. Values that no longer resolve and targets that
	/// are not components are skipped.
	/// </summary>
	public void updateReferences(DynamicReferencesContainer updateOnlyReferencesTo) {
		foreach (string key in containedReferences.Keys) {
			string val = containedReferences[key];
			// With a filter, only values rooted at that container's "[name]" are refreshed.
			if (updateOnlyReferencesTo != null && !val.StartsWith("[" + updateOnlyReferencesTo.getName() + "]")) {
				continue;
			};
			object o = DynamicReferencesContainer.GetObjectFromPath(val + "\n");
			if (o == null)
				continue;
			string relPath = key + '\n';
			string targetObjPath = DynamicReferencesContainer.parse(ref relPath, ".");
			object obj = DynamicReferencesContainer.GetObjectFromPath(targetObjPath, this.transform);
			Component targetObj = obj as Component;
			if (! targetObj)
				continue;
			
			updateReference(relPath, targetObj, o, targetObj);
		}
	}
	
	/// <summary>
	/// Empties the registry; containers register again in Awake, Init, Enable or
	/// updateContainedReferences.
	/// </summary>
	public static void CleanUp() {
		DynamicReferencesContainer.referenceContainers.Clear();
	}
	
}
