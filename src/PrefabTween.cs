/*
 * Drives the values of every object under controlledHierarchyRoot towards the values found at the
 * same relative paths under targetPrefab, and blends them over time. updateTweenConfig walks the
 * live hierarchy by reflection and builds path strings such as "/Arm/Hand:Foo#2.speed\n". It
 * resolves each path in the prefab with GetValueFromPath and keeps a TweenedVar for every value
 * that differs. Execute cancels any other running instance on the same root, re-arms the vars,
 * stores the start time and joins a static registry. updateTween then maps elapsed time to a part
 * and writes every var through setToPart, and it leaves the registry on completion. switchAt is
 * kept across serialization by copying it to and from two parallel lists.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Reflection;

[ExecuteInEditMode]
public class PrefabTween : Command
{
    /// <summary>
    /// When true, Execute rebuilds tweenedVars from targetPrefab. The tween() overloads suppress
    /// that rebuild by setting avoidUpdate around DoExecute, so the existing vars are reused.
    /// </summary>
    public bool updateTweenOnExecute = true;

    /// <summary>
    /// The root whose descendants are written. Its own active state and transform are never added
    /// as vars, and every built path is relative to it.
    /// </summary>
    public Transform controlledHierarchyRoot;
    /// <summary>
    /// Read only through GetValueFromPath, to supply each var's end value from the same relative
    /// path.
    /// </summary>
    public Transform targetPrefab;

    public bool tweenFields = true;
    public bool tweenProperties = false;

    public bool tweenTransform = true;
    public bool tweenGameObjectEnabled = true;
    public bool tweenComponentEnabled = true;
    public bool tweenDynamicReferences = false;
    public bool tweenClonedObjects = true;

    /// <summary>
    /// The part at which values that are not blended jump. These are bools, enums,
    /// dynamic-reference targets and GameObject active states. An entry in switchAt for the path
    /// overrides it.
    /// </summary>
    public float switchBoolsAndRefsAt = 0.5f;

    /// <summary>
    /// updateTween maps elapsed time into this range, so with from 0.2 and to 0.8 only the middle
    /// of each blend is ever written.
    /// </summary>
    public float from = 0.0f;
    public float to = 1.0f;
    public bool reverse = false;

    [NonSerialized]
    public float startTime;
    /// <summary>
    /// Measured in Time.time seconds. Zero makes updateTween jump straight to the end.
    /// </summary>
    public float duration = 1.0f;

    [NonSerialized]
    public float part = 0.0f;
    [NonSerialized]
    public bool tweening = false;

    /// <summary>
    /// Per-path switch points, keyed like TweenedVar.path. A Dictionary is not serialized by Unity,
    /// so switchAtUpdated mirrors it into the two lists below and OnEnable rebuilds it from them.
    /// The lists must therefore stay equal in length.
    /// </summary>
    public Dictionary<string, float> switchAt = new Dictionary<string, float>();
    public List<string> switchAtKeys = new List<string>();
    public List<float> switchAtValues = new List<float>();

    /// <summary>
    /// One driven value and its end points. The value is located by field, else by property, else
    /// by listIdx into obj as an IList, and get and set check them in that same order. reference is
    /// the Unity object that owns the value, and setToPart checks it.
    /// </summary>
    [System.Serializable]
    public class TweenedVar
    {
        public PrefabTween prefabTween;
        public string path;
        public System.Object obj;
        public PropertyInfo property = null;
        public FieldInfo field = null;
        public int listIdx;
        public UnityEngine.Object reference = null;
        public System.Object from = null;
        public System.Object to = null;
        public bool switched = false;
        public bool reverse = false;
        /// <summary>
        /// -1 means the value is written on every tween call. A value of 0 or more means it is
        /// written once, when part first crosses this threshold in the run direction.
        /// </summary>
        public float switchAt = -1;
        public bool enabled = true;

        /// <summary>
        /// Returns null when obj is null or when no accessor applies.
        /// </summary>
        public System.Object get()
        {
            if (obj == null) return null;
            if (field != null) return field.GetValue(obj);
            if (property != null) return property.GetValue(obj, null);
            if (obj is IList) return (obj as IList)[listIdx];
            return null;
        }
        /// <summary>
        /// Writes nothing when field and property are null and obj is not a list.
        /// </summary>
        private void set(System.Object val)
        {
            if (field != null) field.SetValue(obj, val);
            else if (property != null) property.SetValue(obj, val, null);
            else if (obj is IList) (obj as IList)[listIdx] = val;
        }

        public void tween(float part)
        {
            if (!enabled) return;
            // A switching var fires at most once per reset. Take switchAt 0.5 on a forward run:
            // part 0.3 returns early, part 0.6 writes and sets switched, and later calls return at
            // once. A reverse run waits instead until part falls to 0.5 or below.
            if (switchAt >= 0)
            {
                if (switched)
                    return;
                else
                {
                    if (!reverse && part < switchAt)
                        return;
                    if (reverse && part > switchAt)
                        return;
                    switched = true;
                }
            }
            // The runtime type of from picks the blend, and to is cast to that same type. Part 0
            // gives from and part 1 gives to.
            if (from is float)
            {
                float v = (1 - part) * (float)from + part * (float)to;
                set(v);
                return;
            }
            else if (from is double)
            {
                double v = (1 - part) * (double)from + part * (double)to;
                set(v);
                return;
            }
            else if (from is int)
            {
                // The blend is computed in float and then truncated. From 0 to 3 at part 0.5 gives
                // 1.5, which becomes 1.
                int v = (int)((1 - part) * (int)from + part * (int)to);
                set(v);
                return;
            }
            else if (from is long)
            {
                long v = (long)((1 - part) * (long)from + part * (long)to);
                set(v);
                return;
            }
            else if (from is Vector2)
            {
                Vector2 v = Vector2.Lerp((Vector2)from, (Vector2)to, part);
                set(v);
                return;
            }
            else if (from is Vector3)
            {
                Vector3 v = Vector3.Lerp((Vector3)from, (Vector3)to, part);
                set(v);
                return;
            }
            else if (from is Vector4)
            {
                Vector4 v = Vector4.Lerp((Vector4)from, (Vector4)to, part);
                set(v);
                return;
            }
            else if (from is Quaternion)
            {
                Quaternion v = Quaternion.Slerp((Quaternion)from, (Quaternion)to, part);
                set(v);
                return;
            }
            else if (from is Color)
            {
                Color v = Color.Lerp((Color)from, (Color)to, part);
                set(v);
                return;
            }
            else if (from is Boolean)
            {
                set(reverse ? from : to);
                return;
            }
            else if (from is Enum)
            {
                set(reverse ? from : to);
                return;
            }
            else if (from != null || to != null)
            {
                set(reverse ? from : to);
                return;
            }
        }
    }

    /// <summary>
    /// Rebuilt from scratch by updateTweenConfig. reset re-arms the entries before each run.
    /// </summary>
    [DoNotSerialize]
    public List<TweenedVar> tweenedVars = new List<TweenedVar>();

    /// <summary>
    /// Paths that every check method skips. They are compared without the trailing newline and, for
    /// active states, without the ".active" suffix.
    /// </summary>
    public List<string> excludedVars;

    /// <summary>
    /// Every instance currently running, shared by all instances. Execute uses it to find and
    /// cancel another tween on the same controlledHierarchyRoot.
    /// </summary>
    static List<PrefabTween> tweeningPrefabTweens = new List<PrefabTween>();

    /// <summary>
    /// Clears a running flag left from before, and reloads switchAt from the serialized parallel
    /// lists. Index i of switchAtValues must exist for each key.
    /// </summary>
    void OnEnable()
    {
        tweening = false;
        switchAt.Clear();
        for (int i = 0; i < switchAtKeys.Count; i++)
        {
            string key = switchAtKeys[i];
            float value = switchAtValues[i];
            switchAt[key] = value;
        }
    }

    /// <summary>
    /// Writes every var for the given part in two passes. Vars that belong to a MaterialProperties
    /// component and whose path contains "propertyUpdateEnabled" are held back. After the other
    /// vars are written, updateMaterials runs once per such component, and only then are the
    /// held-back vars written.
    /// </summary>
    public void setToPart(float part)
    {
        this.part = part;
        // A set, so a component with several matching vars gets updateMaterials called once.
        HashSet<Component> forcedUpdate = new HashSet<Component>();
        List<TweenedVar> forcedUpdateTW = new List<TweenedVar>();
        foreach (TweenedVar tweenedVar in tweenedVars)
        {
            if ((tweenedVar.reference is MaterialProperties) && tweenedVar.path.Contains("propertyUpdateEnabled"))
            {
                forcedUpdate.Add(tweenedVar.reference as MaterialProperties);
                forcedUpdateTW.Add(tweenedVar);
            }
            else
            {
                tweenedVar.tween(part);
            }
        }
        foreach (Component cp in forcedUpdate)
        {
            if (cp is MaterialProperties)
            {
                (cp as MaterialProperties).updateMaterials();
            }
        }
        foreach (TweenedVar tweenedVar in forcedUpdateTW)
        {
            tweenedVar.tween(part);
        }
    }

    public void updateTween()
    {
        // The elapsed fraction is clamped at 1, and a zero duration finishes at once. It is then
        // mapped into from..to, so with from 0, to 1, duration 2 and 1 s elapsed, part is 0.5.
        // With from 1, to 0 the same moment gives 0.5 too, but the run starts at 1. A reverse run
        // is mapped the other way round: it starts at to and ends at from.
        part = duration != 0 ? (Time.time - startTime) / duration : 1;
        // Once the run is complete, the last part is still written before tweening is cleared.
        // Execute's own first call to updateTween can already end the run, for example with
        // duration 0.
        if (part >= 1)
        {
            part = 1;
            tweening = false;
        }
        part = Mathf.Lerp(from, to, reverse ? 1 - part : part);
        setToPart(part);
        if (!tweening)
        {
            if (tweeningPrefabTweens.Contains(this))
            {
                tweeningPrefabTweens.Remove(this);
            }

            Finish(true);
        }
    }

    /// <summary>
    /// Starts a run with the current duration and reverse, and keeps the existing tweenedVars. It
    /// does not check tweening first.
    /// </summary>
    public void tween()
    {
        avoidUpdate = true;
        DoExecute(null);
        avoidUpdate = false;
    }

    /// <summary>
    /// Re-arms the vars for a new run. It clears switched, sets the direction and re-applies
    /// switchAt overrides, while vars without an override keep their current threshold.
    /// </summary>
    public void reset(bool reverse = false)
    {
        foreach (TweenedVar tweenedVar in tweenedVars)
        {
            if (switchAt.ContainsKey(tweenedVar.path))
            {
                tweenedVar.switchAt = switchAt[tweenedVar.path];
            }
            tweenedVar.switched = false;
            tweenedVar.reverse = reverse;
        }
    }

    /// <summary>
    /// Returns the first registered instance driving the given root, which can be this instance
    /// itself.
    /// </summary>
    private PrefabTween getTweeningPrefabTweenFor(Transform hierarchyRoot)
    {
        foreach (PrefabTween pt in tweeningPrefabTweens)
        {
            if (pt.controlledHierarchyRoot == hierarchyRoot)
            {
                return pt;
            }
        }
        return null;
    }

    /// <summary>
    /// Ignored while already running. Otherwise it sets duration and direction, then starts without
    /// rebuilding the vars.
    /// </summary>
    public void tween(float duration, bool reverse = false)
    {
        if (this.tweening) return;
        this.duration = duration;
        this.reverse = reverse;
        avoidUpdate = true;
        DoExecute(null);
        avoidUpdate = false;
    }

    public void tween(bool reverse)
    {
        if (this.tweening) return;
        this.reverse = reverse;
        avoidUpdate = true;
        DoExecute(null);
        avoidUpdate = false;
    }

    private bool avoidUpdate = false;


    /// <summary>
    /// The run only advances in play mode. ExecuteInEditMode still calls Update in the editor, but
    /// there the values stay at what Execute wrote first.
    /// </summary>
    void Update()
    {
        if (tweening)
        {
            if (Application.isPlaying)
            {
                updateTween();
            }
        }
    }

    /// <summary>
    /// Returns the text before the first delimiter and removes that text and the delimiter from
    /// str. For example "a/b" with "/" returns "a" and leaves "b". The delimiter must occur in str.
    /// </summary>
    public static string parse(ref string str, string delimiter)
    {
        int idx = str.IndexOf(delimiter);
        string ret = str.Substring(0, idx);
        str = str.Substring(idx + delimiter.Length);
        return ret;
    }
    /// <summary>
    /// The same as above for a set of single characters, and it also reports which one ended the
    /// token. For example "pos.x\n" with '.', '#' and '\n' returns "pos", sets delimiter to '.' and
    /// leaves "x\n". Callers end paths with "\n" so a delimiter is found at the end.
    /// </summary>
    public static string parse(ref string str, char[] delimiters, out char delimiter)
    {
        int idx = str.IndexOfAny(delimiters);
        string ret = str.Substring(0, idx);
        delimiter = str[idx];
        str = str.Substring(idx + 1);
        return ret;
    }

    /// <summary>
    /// Unity's bool conversion treats a destroyed GameObject as false, so missing and destroyed
    /// objects both give null.
    /// </summary>
    private static Transform GetTransformSafe(GameObject go)
    {
        if (!go)
        {
            return null;
        }
        return go.transform;
    }

    /// <summary>
    /// Pads with nulls until Count reaches minSize, and never removes items.
    /// </summary>
    private static void EnsureListSize(IList list, int minSize)
    {
        while (list.Count < minSize)
        {
            list.Add(null);
        }
    }

    /// <summary>
    /// Resolves a member path such as "items#2.x\n" on obj. It takes the name before the next '.',
    /// '#' or '\n', then tries an instance field (public or not) and then a property. After '#' it
    /// reads an index into the value as an IList. '.' recurses on the result and '\n' returns it.
    /// It returns null for a missing member, a null value, a non-list before '#' or an unparsable
    /// index.
    /// </summary>
    private static System.Object getValueInObject(string relPath, System.Object obj, UnityEngine.Object reference, string completePath)
    {
        if (obj == null)
        {
            return null;
        }
        char delim;
        string str = parse(ref relPath, new char[] { '.', '#', '\n' }, out delim);
        System.Object value = null;
        FieldInfo f = obj.GetType().GetField(str, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance);
        if (f != null)
        {
            value = f.GetValue(obj);
        }
        else
        {
            PropertyInfo p = obj.GetType().GetProperty(str, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance);
            if (p != null)
            {
                value = p.GetValue(obj, null);
            }
        }
        if (value == null)
        {
            return null;
        }
        if (delim == '#')
        {
            IList list = value as IList;
            if (list == null)
            {
                return null;
            }
            string idxStr = parse(ref relPath, new char[] { '.', '\n' }, out delim);
            int idx;
            if (!int.TryParse(idxStr, out idx))
            {
                return null;
            }

            // The index must be below Count. The warning names completePath and uses reference as
            // its context object.
            if (list.Count < idx + 1)
            {
                Debug.LogWarning("List Size too small for reference: Index " + idxStr + " but is only " + list.Count + " (" + completePath + ")", reference);
                return null;
            }
            if (delim == '\n')
            {
                return list[idx];
            }
            else if (delim == '.')
            {
                return getValueInObject(relPath, list[idx], reference, completePath);
            }
        }
        else
        {
            if (delim == '\n')
            {
                return value;
            }
            else if (delim == '.')
            {
                return getValueInObject(relPath, value, reference, completePath);
            }
        }
        return null;
    }

    /// <summary>
    /// Resolves a full path against transform. "/name" steps to the child with that name, ":Type"
    /// or ":Type#n" picks a component, and "." reads a member of the GameObject. An empty path
    /// yields the GameObject itself. It returns null when transform is missing or the path fits
    /// none of these forms.
    /// </summary>
    public System.Object GetValueFromPath(string path, Transform transform, string completePath)
    {
        if (!transform)
        {
            return null;
        }
        // The "\n" terminator lets every parse call find a delimiter, and it turns an empty path
        // into "\n" for the check below.
        if (!path.EndsWith("\n"))
        {
            path += "\n";
        }
        if (path == string.Empty || path == "\n")
            return transform ? transform.gameObject : null;
        if (path.StartsWith("/"))
        {
            parse(ref path, "/");
            char d;
            string child = parse(ref path, new char[] { '/', ':', '.', '\n' }, out d);
            Transform t = transform ? transform.FindChild(child) : GetTransformSafe(GameObject.Find("/" + child));
            // The delimiter that ended the child name is put back in front, so the recursive call
            // dispatches on it. For example "/A/B\n" becomes "/B\n" on child A, and "/A\n" becomes
            // "\n", which returns A's GameObject.
            return GetValueFromPath(d + path, t, completePath);
        }
        if (path.StartsWith(":"))
        {
            parse(ref path, ":");
            char d;
            string comp = parse(ref path, new char[] { '.', '\n' }, out d);
            Component c = null;
            // "#n" counts components of that exact type name from 1. "Foo#2" decrements idx to 0
            // on the second Foo. This matches updateTweenConfig, which leaves the first of a type
            // unsuffixed and names the second "#2". If there are fewer matches, c stays null.
            if (comp.Contains("#"))
            {
                string compName = comp;
                comp = parse(ref compName, "#");
                Component[] comps = transform.GetComponents<Component>();
                int idx = int.Parse(compName);
                for (int i = 0; i < comps.Length; i++)
                {
                    if (comps[i].GetType().Name.Equals(comp))
                    {
                        if (--idx == 0)
                        {
                            c = comps[i];
                            break;
                        }
                    }
                }
            }
            else
            {
                // Without an index this takes the first component found by type name.
                c = transform.GetComponent(comp);
            }
            if (d == '\n')
            {
                return transform ? c : null;
            }
            else if (d == '.')
            {
                return transform ? getValueInObject(path, c, c, completePath) : null;
            }
        }
        if (path.StartsWith("."))
        {
            parse(ref path, ".");
            return transform ? getValueInObject(path, transform.gameObject, transform.gameObject, completePath) : null;
        }
        return null;
    }


    /// <summary>
    /// Builds the path of a GameObject as "/a/b" relative to controlledHierarchyRoot, or
    /// "/a/b:Type" for a component, in the format GetValueFromPath reads. Each step recurses to the
    /// parent until the parent is the root. Components get no "#n" suffix.
    /// </summary>
    public string GetObjectPath(System.Object obj)
    {
        if (obj == null)
            return string.Empty;
        if (obj is GameObject)
        {
            GameObject go = obj as GameObject;
            if (!go)
            {
                return string.Empty;
            }
            Transform parent = go.transform.parent;
            if (parent != controlledHierarchyRoot)
            {
                return GetObjectPath(parent.gameObject) + "/" + go.name;
            }
            else
            {
                return "/" + go.name;
            }
        }
        else if (obj is Component)
        {
            Component co = obj as Component;
            if (!co)
            {
                return string.Empty;
            }
            return GetObjectPath(co.gameObject) + ":" + co.GetType().Name;
        }
        return string.Empty;
    }

    /// <summary>
    /// Records a var only when the prefab holds a non-null value at the same path that is not Equal
    /// to the current one. Bools and enums get switchBoolsAndRefsAt, a switchAt entry for the path
    /// wins over that, and every other type keeps -1 and is written each frame.
    /// </summary>
    void checkFieldTweenConfig(string path, System.Object obj, FieldInfo field, PropertyInfo property, System.Object val, UnityEngine.Object reference)
    {
        if (excludedVars.Contains(path))
        {
            return;
        }
        System.Object targetVal = GetValueFromPath(path + "\n", targetPrefab, path);
        if (targetVal == null || targetVal.Equals(val))
        {
            return;
        }
        TweenedVar tv = new TweenedVar();
        tv.prefabTween = this;
        tv.path = path;
        tv.obj = obj;
        tv.field = field;
        tv.property = property;
        tv.listIdx = -1;
        tv.reference = reference;
        tv.from = val;
        tv.to = targetVal;

        if ((val is Boolean || val is Enum))
        {
            tv.switchAt = switchBoolsAndRefsAt;
        }
        if (switchAt.ContainsKey(path))
        {
            tv.switchAt = switchAt[path];
        }

        tweenedVars.Add(tv);
    }

    /// <summary>
    /// Used for dynamic references, where the target is given directly instead of being looked up
    /// in the prefab. The comparison is by reference, a null target is still recorded, and the var
    /// always switches rather than blends.
    /// </summary>
    void checkTargetObjectTweenConfig(string path, System.Object obj, FieldInfo field, PropertyInfo property, System.Object val, System.Object targetValue, UnityEngine.Object reference)
    {
        if (excludedVars.Contains(path))
        {
            return;
        }
        if (targetValue == val)
        {
            return;
        }
        TweenedVar tv = new TweenedVar();
        tv.prefabTween = this;
        tv.path = path;
        tv.obj = obj;
        tv.field = field;
        tv.property = property;
        tv.listIdx = -1;
        tv.reference = reference;
        tv.from = val;
        tv.to = targetValue;
        tv.switchAt = switchBoolsAndRefsAt;
        if (switchAt.ContainsKey(path))
        {
            tv.switchAt = switchAt[path];
        }

        tweenedVars.Add(tv);
    }

    /// <summary>
    /// Like checkFieldTweenConfig, but it drives element idx of the list obj. field and property
    /// stay null so get and set take the IList branch.
    /// </summary>
    void checkListItemTweenConfig(string path, System.Object obj, int idx, System.Object val, UnityEngine.Object reference)
    {
        if (excludedVars.Contains(path))
        {
            return;
        }
        System.Object targetVal = GetValueFromPath(path + "\n", targetPrefab, path);
        if (targetVal == null || targetVal.Equals(val))
        {
            return;
        }
        TweenedVar tv = new TweenedVar();
        tv.prefabTween = this;
        tv.path = path;
        tv.obj = obj;
        tv.field = null;
        tv.property = null;
        tv.listIdx = idx;
        tv.reference = reference;
        tv.from = val;
        tv.to = targetVal;

        if ((val is Boolean || val is Enum))
        {
            tv.switchAt = switchBoolsAndRefsAt;
        }
        if (switchAt.ContainsKey(path))
        {
            tv.switchAt = switchAt[path];
        }

        tweenedVars.Add(tv);
    }

    /// <summary>
    /// The target active state comes from the prefab's DisabledObjectsPreserver map, keyed by the
    /// bare hierarchy path. Without that map or an entry for the path, no var is made. The stored
    /// path gets ".active" appended.
    /// </summary>
    void checkGameObjectEnableTweenConfig(string path, System.Object obj, FieldInfo field, PropertyInfo property, System.Object val, UnityEngine.Object reference)
    {
        if (targetObjectEnabledStates == null)
        {
            return;
        }
        if (!targetObjectEnabledStates.ContainsKey(path))
        {
            return;
        }
        if (excludedVars.Contains(path))
        {
            return;
        }
        System.Object targetVal = targetObjectEnabledStates[path];
        if (targetVal == null || targetVal.Equals(val))
        {
            return;
        }
        TweenedVar tv = new TweenedVar();
        tv.prefabTween = this;
        tv.path = path + ".active";
        tv.obj = obj;
        tv.field = field;
        tv.property = property;
        tv.listIdx = -1;
        tv.reference = reference;
        tv.from = val;
        tv.to = targetVal;
        tv.switchAt = switchBoolsAndRefsAt;
        if (switchAt.ContainsKey(path))
        {
            tv.switchAt = switchAt[path];
        }

        tweenedVars.Add(tv);
    }

    /// <summary>
    /// Returns true when val was handled as a container, and false when the caller should treat it
    /// as a leaf. In a list, nested serializable class elements are recursed with a "#i" prefix and
    /// other class elements, strings included, are ignored. Non-class elements are recorded one by
    /// one. An empty list still returns true. A non-list nested serializable class value is
    /// recursed into directly.
    /// </summary>
    bool updateTweenConfigForObjectValue(System.Object val, Type type, string prefix, UnityEngine.Object reference, bool includeProperties)
    {
        if (val is IList)
        {
            IList vList = val as IList;
            for (int i = 0; i < vList.Count; i++)
            {
                System.Object obj = vList[i];

                if (obj == null)
                    continue;

                if (obj != null && obj.GetType().IsSerializable
                  && obj.GetType().IsClass && obj.GetType().IsNested)
                {
                    updateTweenConfigForObject(obj, prefix + "#" + i, reference, includeProperties);
                }
                else if (obj.GetType().IsClass)
                {
                    /* nothing */
                }
                else
                {
                    checkListItemTweenConfig(prefix + "#" + i, vList, i, vList[i], reference);
                }
            }
            return true;
        }
        else if (val != null && type.IsSerializable
          && type.IsClass && type.IsNested)
        {
            updateTweenConfigForObject(val, prefix, reference, includeProperties);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Collects vars from the fields and, when enabled, the properties of obj, extending prefix
    /// with ".name". Fields typed as a class are skipped unless a dynamic reference matches.
    /// Non-public fields without SerializeField and NonSerialized fields are also skipped.
    /// Properties need public get and set accessors and are not filtered by type, and the names
    /// listed below are skipped for the types shown.
    /// </summary>
    void updateTweenConfigForObject(System.Object obj, string prefix, UnityEngine.Object reference, bool includeProperties)
    {
        if (obj is Transform)
        {
            // transforms are handled separately in updateTweenConfig
            return;
        }
        if (tweenFields)
        {
            FieldInfo[] fields = obj.GetType().GetFields(BindingFlags.NonPublic
                | BindingFlags.Public | BindingFlags.Instance);
            foreach (FieldInfo field in fields)
            {
                if (obj is AudioSourceControl && field.Name == "volume")
                    continue;
                System.Object val = field.GetValue(obj);
                // A destroyed Unity object is not a null reference but compares equal to null.
                // Turning it into a real null makes container checks and Equals comparisons treat
                // it as absent.
                if (val is Component && !(val as Component))
                {
                    val = null;
                }
                if (val is GameObject && !(val as GameObject))
                {
                    val = null;
                }
                string memberPath = "." + field.Name;
                if (updateTweenConfigForObjectValue(val, field.FieldType, prefix + memberPath, reference, includeProperties))
                {
                    //nothing
                }
                else if (field.FieldType.IsClass)
                {
                    // dynamic references handling
                    if (targetDynamicReferencesContainer && tweenDynamicReferences)
                    {
                        // The container's keys are member paths in this same format. The matching
                        // value is a path string that DynamicReferencesContainer.GetObjectFromPath
                        // turns into the target object.
                        string propFieldId = prefix + memberPath;
                        int dynRefIndex = targetDynamicReferencesContainer.containedReferencesKeys.IndexOf(propFieldId);
                        if (dynRefIndex != -1)
                        {
                            string path = targetDynamicReferencesContainer.containedReferencesValues[dynRefIndex];
                            System.Object targetObject = DynamicReferencesContainer.GetObjectFromPath(path);
                            checkTargetObjectTweenConfig(prefix + memberPath, obj, field, null, val, targetObject, reference);
                        }
                    }
                    continue;
                }
                else if (!field.IsPublic && !field.IsDefined(typeof(SerializeField),true))
                {
                    continue;
                }
                else if (field.IsNotSerialized)
                {
                    continue;
                }
                else
                {
                    checkFieldTweenConfig(prefix + memberPath, obj, field, null, val, reference);
                }
            }
        }
        if (includeProperties || tweenProperties)
        {
            PropertyInfo[] properties = obj.GetType().GetProperties(BindingFlags.NonPublic
                | BindingFlags.Public | BindingFlags.Instance);
            foreach (PropertyInfo p in properties)
            {
                if (p.GetSetMethod() == null || p.GetGetMethod() == null)
                {
                    continue;
                }
                if (obj is Component && (p.Name == "active" || p.Name == "enabled"))
                {
                    continue;
                }
                if (obj is UnityEngine.Object && (p.Name == "hideFlags"))
                {
                    continue;
                }
                if (obj is Renderer && (p.Name == "material" || p.Name == "materials" || p.Name == "sharedMaterial" || p.Name == "sharedMaterials"))
                {
                    continue;
                }
                if (obj is MeshFilter && (p.Name == "mesh" || p.Name == "sharedMesh"))
                {
                    continue;
                }
                if (obj is Camera && (p.Name == "worldToCameraMatrix" || p.Name == "projectionMatrix" || p.Name == "aspect"))
                {
                    continue;
                }
                if (obj is MaterialProperties.MaterialPropValue && (p.Name == "value"))
                {
                    continue;
                }
                if (obj is AudioSource && (p.Name == "time" || p.Name == "timeSamples"
                  || p.Name == "velocityUpdateMode" || p.Name == "minVolume"
                  || p.Name == "maxVolume" || p.Name == "rolloffFactor"))
                {
                    continue;
                }
                if (obj is AudioSource && (p.Name == "volume"))
                {
                    continue;
                }
                if (obj is ParticleEmitter && (p.Name == "particles"))
                {
                    continue;
                }
                System.Object val = p.GetValue(obj, null);
                if (val is Component && !(val as Component))
                {
                    val = null;
                }
                if (val is GameObject && !(val as GameObject))
                {
                    val = null;
                }
                string memberPath = "." + p.Name;
                if (updateTweenConfigForObjectValue(val, p.PropertyType, prefix + memberPath, reference, includeProperties))
                {
                    //nothing
                }
                else
                {
                    checkFieldTweenConfig(prefix + memberPath, obj, null, p, val, reference);
                }
            }
        }
    }

    /// <summary>
    /// Walks one object and then its children in child order. Children of an object with
    /// TemporaryObject, or of a clone when clones are excluded, are skipped along with it, because
    /// the return comes before the child loop. Path prefixes grow as "/child" per level.
    /// </summary>
    void updateTweenConfig(Transform obj, string prefix)
    {
        if (obj.GetComponent<TemporaryObject>()) return;
        if (!tweenClonedObjects && obj.name.Contains("(Clone)"))
        {
            return;
        }
        if (tweenGameObjectEnabled && obj != controlledHierarchyRoot)
        {
            checkGameObjectEnableTweenConfig(prefix, obj.gameObject, null, obj.gameObject.GetType().GetProperty("active"), obj.gameObject.active, obj.gameObject);
        }
        Component[] components = obj.GetComponents(typeof(Component));
        // Counts components per type so the second Foo is named ":Foo#2", the third ":Foo#3", and
        // so on. The first has no suffix, which is the form GetValueFromPath's index lookup reads.
        Dictionary<Type, int> componentIdxs = new Dictionary<Type, int>();
        foreach (Component comp in components)
        {
            if (comp is DisabledObjectsPreserver) 
            {
                continue;
            }
            string suffix = ":" + comp.GetType().Name;
            if (componentIdxs.ContainsKey(comp.GetType()))
            {
                componentIdxs[comp.GetType()]++;
                suffix += "#" + componentIdxs[comp.GetType()];
            }
            else
            {
                componentIdxs[comp.GetType()] = 1;
            }
            updateTweenConfigForObject(comp, prefix + suffix, comp, tweenProperties);
            if (tweenComponentEnabled)
            {
                // Found only when the component type has a public "enabled" property. Otherwise no
                // enabled var is made.
                PropertyInfo enableProp = comp.GetType().GetProperty("enabled");
                if (enableProp != null)
                {
                    checkFieldTweenConfig(prefix + suffix + ".enabled", comp, null, enableProp, (enableProp.GetValue(comp, null)), comp);
                }
            }
        }
        if (tweenTransform && obj != controlledHierarchyRoot)
        {
            checkFieldTweenConfig(prefix + ":Transform.localPosition", obj, null, obj.GetType().GetProperty("localPosition"), obj.localPosition, obj);
            checkFieldTweenConfig(prefix + ":Transform.localRotation", obj, null, obj.GetType().GetProperty("localRotation"), obj.localRotation, obj);
            checkFieldTweenConfig(prefix + ":Transform.localScale", obj, null, obj.GetType().GetProperty("localScale"), obj.localScale, obj);
        }
        for (int i = 0; i < obj.GetChildCount(); i++)
        {
            Transform child = obj.GetChild(i);
            updateTweenConfig(child, prefix + "/" + child.name);
        }
    }

    /// <summary>
    /// Null when the target prefab has no DisabledObjectsPreserver, and then no active-state vars
    /// are built.
    /// </summary>
    Dictionary<string,bool> targetObjectEnabledStates;

    DynamicReferencesContainer targetDynamicReferencesContainer;

    /// <summary>
    /// Requires targetPrefab and controlledHierarchyRoot. The prefab's dynamic references and
    /// enabled-state map are read first because the recursive walk consults both. The var list is
    /// then rebuilt from the root with an empty prefix, and switchAt is copied back into its
    /// serialized lists.
    /// </summary>
    public void updateTweenConfig()
    {
        targetDynamicReferencesContainer = targetPrefab.GetComponent<DynamicReferencesContainer>();
        DisabledObjectsPreserver targetPrefabDOP = targetPrefab.GetComponent<DisabledObjectsPreserver>();
        targetObjectEnabledStates = null;
        if (targetPrefabDOP)
        {
            targetObjectEnabledStates = new Dictionary<string, bool>();
            // The preserver's keys and values are parallel lists, matched by index.
            for (int i = 0; i < targetPrefabDOP.objectStatesKeys.Count; i++)
            {
                string key = targetPrefabDOP.objectStatesKeys[i];
                bool value = targetPrefabDOP.objectStatesValues[i];
                targetObjectEnabledStates[key] = value;
            }
        }
        tweenedVars.Clear();
        updateTweenConfig(controlledHierarchyRoot, string.Empty);
        switchAtUpdated();
    }

    /// <summary>
    /// Call after editing switchAt so the change survives serialization. Duplicate keys cannot
    /// occur because the source is a dictionary.
    /// </summary>
    public void switchAtUpdated()
    {
        switchAtKeys.Clear();
        switchAtValues.Clear();
        foreach (string key in switchAt.Keys)
        {
            float value = switchAt[key];
            switchAtKeys.Add(key);
            switchAtValues.Add(value);
        }
    }

    /// <summary>
    /// The steps run in a fixed order. Another run on the same root is cancelled before this one
    /// registers, so only one stays in the registry per root. reset comes before updateTween so
    /// switch points are re-armed. The first frame is written at once, and with duration 0 the run
    /// also finishes inside this call.
    /// </summary>
    protected override void Execute(Context context)
    {
        PrefabTween alreadyTweening = getTweeningPrefabTweenFor(controlledHierarchyRoot);
        if (alreadyTweening)
        {
            Debug.Log("Cancelling already tweening PrefabTween " + alreadyTweening.name);
            alreadyTweening.DoCancel();
        }
        if (updateTweenOnExecute && !avoidUpdate)
        {
            updateTweenConfig();
        }
        reset(reverse);
        startTime = Time.time;
        tweening = true;
        tweeningPrefabTweens.Add(this);
        updateTween();
    }

    /// <summary>
    /// Values stay at the last written part. The run ends through the same deregistration and
    /// Finish(true) as normal completion.
    /// </summary>
    protected override void Cancel()
    {
        base.Cancel();
        tweening = false;
        if (tweeningPrefabTweens.Contains(this))
        {
            tweeningPrefabTweens.Remove(this);
        }
        Finish(true);
    }

    /// <summary>
    /// Empties the shared registry only. Instances keep their own tweening flags.
    /// </summary>
    public static void CleanUp()
    {
        tweeningPrefabTweens.Clear();
    }
}
