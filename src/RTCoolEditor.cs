/*
 * Finds and edits objects by text paths relative to this GameObject, and builds a configuration
 * entry for each float field of the components on it and below it. Paths follow the grammar given
 * on GetObjectFromPath, and every parse step works on a copy that ends in '\n' as its terminator.
 * GetObjectPath writes paths in that form, and configureNewFields names fields the same way, so
 * setFieldValue and getFieldValue can take those names. Settings are kept in config, keyed by
 * path, and in the parallel lists configOrder and configList. OnEnable rebuilds config from those
 * lists; it must run before configureNewFields, or names that are already known would be added to
 * configOrder again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Reflection;
using System.Linq;

[ExecuteInEditMode]
public class RTCoolEditor : RTBase
{
    public bool includePrivate;
    public bool includeStatic;
    public bool manageFields = true;
    public bool manageProperties = true;
    /// <summary>
    /// Full paths of the configured fields in the order they were added; configList holds the
    /// matching FieldConfig at the same index, and initDictionary pairs the two by that index.
    /// </summary>
    public List<string> configOrder = new List<string>();
    public List<FieldConfig> configList = new List<FieldConfig>();
    /// <summary>
    /// Lookup by full path, filled from configOrder and configList in OnEnable;
    /// configureNewFieldsForObject checks it to skip names that are already configured.
    /// </summary>
    public Dictionary<string, FieldConfig> config = new Dictionary<string, FieldConfig>();

    /// <summary>
    /// Base settings for one configured field; name holds the same full path that serves as its key
    /// in config.
    /// </summary>
    [System.SerializableAttribute]
    public class FieldConfig
    {
        public bool visible;
        public string name;
    }

    /// <summary>
    /// Float field settings: the kind of editor, Slider by default, and the min..max limits, which
    /// configure sets to 0..1.
    /// </summary>
    [System.SerializableAttribute]
    public class FloatFieldConfig : FieldConfig
    {
        public enum Editor { Field, Slider };
        public Editor editor = Editor.Slider;
        public float min = float.MinValue, max = float.MaxValue;
        public FloatFieldConfig(float min, float max)
        {
            this.min = min;
            this.max = max;
        }
    }
    
    /// <summary>
    /// Returns the text before the first occurrence of delimiter and leaves str holding what
    /// follows it, e.g. str "a.b\n" with "." returns "a" and leaves "b\n". The delimiter must occur
    /// in str, because IndexOf returns -1 otherwise and Substring rejects that length.
    /// </summary>
    public static string parse(ref string str, string delimiter)
    {
        int idx = str.IndexOf(delimiter);
        string result = str.Substring(0, idx);
        str = str.Substring(idx + delimiter.Length);
        return result;
    }

    /// <summary>
    /// Splits on whichever of delimiters comes first and reports the one found: "Foo#3.x\n" with
    /// '.', '#', '\n' returns "Foo", sets '#' and leaves "3.x\n". At least one of the characters
    /// must be present, which is why paths are terminated with '\n'.
    /// </summary>
    public static string parse(ref string str, char[] delimiters, out char delimiter)
    {
        int idx = str.IndexOfAny(delimiters);
        string result = str.Substring(0, idx);
        delimiter = str[idx];
        str = str.Substring(idx + 1);
        return result;
    }

   

    /// <summary>
    /// Resolves from the scene root, because a null transform makes the first '/' step search with
    /// GameObject.Find.
    /// </summary>
    public static object GetObjectFromPath(string path)
    {
        return GetObjectFromPath(path, null);
    }
    
    // Get a Transform from a GameObject, or return null if the GameObject is null or the Transform doesn't exist.
    static Transform GetTransformSafe(GameObject go)
    {
        // Check if GameObject is null
        if (!go)
            return null;

        // Return the Transform
        return go.transform;
    }

    /// <summary>
    /// Pads the list with null entries until it holds minSize elements; a list that is already that
    /// long is left unchanged.
    /// </summary>
    static void EnsureListSize(IList list, int minSize)
    {
        while (list.Count < minSize)
            list.Add(null);
    }

    /// <summary>
    /// Walks relPath, which must end with '\n', through the public fields of obj and indexes into
    /// IList values after '#'. Each step consumes one name and recurses on the rest, so
    /// "items#2.speed\n" reads items, takes element 2, then reads speed from it. A null along the
    /// way, a value that is not a list or a non-numeric index all yield null.
    /// </summary>
    static object getObjectInObject(string relPath, object obj, UnityEngine.Object reference)
    {
        if (obj == null)
            return null;

        char nextDelimiter;
        string nextName = parse(ref relPath, new char[] { '.', '#', '\n' }, out nextDelimiter);

        FieldInfo fieldInfo = obj.GetType().GetField(nextName);

        if (nextDelimiter == '#')
        {
            IList list = fieldInfo.GetValue(obj) as IList;
            if (list == null)
                return null;

            string indexString = parse(ref relPath, new char[] { '.', '\n' }, out nextDelimiter);
            int index;
            if (!int.TryParse(indexString, out index))
                return null;

            // Index 2 needs a Count of at least 3; this read path never grows the list and only
            // logs a warning, with reference as the context object.
            if (list.Count < index + 1)
            {
                Debug.LogWarning("List Size too small for reference: " + indexString, reference);
                return null;
            }

            if (nextDelimiter == '\n')
                return list[index];

            if (nextDelimiter == '.')
                return getObjectInObject(relPath, list[index], reference);
        }
        else
        {
            if (nextDelimiter == '\n')
                return fieldInfo.GetValue(obj);

            if (nextDelimiter == '.')
                return getObjectInObject(relPath, fieldInfo.GetValue(obj), reference);
        }

        return null;
    }

    // / denotes a GameObject, : denotes a component, # denotes an array index, . denotes a member field
    // ex: /path/to/some/gameobject:ComponentName#3.FieldName
    public static object GetObjectFromPath(string path, Transform transform)
    {
        // Every parse step needs a terminator, so '\n' is appended here; recursive calls pass a
        // remainder that already ends with it.
        if (!path.EndsWith("\n"))
            path += "\n";

        // A used-up path means the walk has reached its target: the current transform's
        // GameObject, or null when there is none.
        if (path == string.Empty || path == "\n")
            return transform ? transform.gameObject : null;

        char nextDelimiter;

        // First find the GameObject, and then operate on the GameObject, via parsing
        if (path.StartsWith("/"))
        {
            // Drops everything up to and including the first '/'.
            parse(ref path, "/");  // check for preceding "/" on GameObject
            string nextName = parse(ref path, new char[] { '/', ':', '\n' }, out nextDelimiter);
            // Below a known transform, only a direct child with that name is looked up; at the top
            // level the '/'-prefixed Find looks for a root object. For "/Root/Arm:Light", the
            // first pass finds Root and then recurses with "/Arm:Light\n".
            Transform nextTransform = transform ? transform.FindChild(nextName) : GetTransformSafe(GameObject.Find("/" + nextName));
            // The consumed delimiter is put back so the next call sees the following '/' or ':'
            // step. A bare "\n" ends at that object; a missing name gives null.
            return nextTransform ? GetObjectFromPath(nextDelimiter + path, nextTransform) : null;
        }

        if (path.StartsWith(":"))
        {
            parse(ref path, ":");  // move past the separator
            string nextName = parse(ref path, new char[] { '.', '\n' }, out nextDelimiter);
            if (!transform)
                return null;

            Component nextComponent = null;

            // A "Type#n" name picks the n-th component with that exact type name, counting from 1.
            // With index 2, the first match lowers it to 1 and the second match to 0, so the
            // second is chosen; later matches push it below zero and never replace that choice.
            // "#0" or a negative number matches nothing and gives null.
            if (nextName.Contains("#"))
            {
                string number = nextName;
                nextName = parse(ref number, "#");
                Component[] components = transform.GetComponents<Component>();
                int index = int.Parse(number);
                for (int i = 0; i < components.Length; i++)
                    if (components[i].GetType().Name.Equals(nextName))
                        if (--index == 0)
                            nextComponent = components[i];
            }
            else
            {
                // Without a suffix, the first component with that type name is taken.
                nextComponent = transform.GetComponent(nextName);
            }

            if (nextDelimiter == '\n')
                return transform ? nextComponent : null;

            // The component is also passed as the log context for list-index warnings further
            // along the path.
            if (nextDelimiter == '.') 
                return transform ? getObjectInObject(path, nextComponent, nextComponent) : null;
        }

        return null;
    }

    /// <summary>
    /// Builds the inverse of GetObjectFromPath for a GameObject or Component, relative to this
    /// GameObject: this object is the empty path and each ancestor below it adds "/name". A
    /// component on child B gives "/B:" followed by its GetComponentName result. Objects outside
    /// this hierarchy are traced up to their scene root, and anything else gives an empty string.
    /// </summary>
    public string GetObjectPath(object obj)
    {
        if (obj == null)
            return string.Empty;

        if (obj is GameObject)
        {
            GameObject gameObject = obj as GameObject;
            // A destroyed Unity object tests false, so this catches one that passed the null test
            // above.
            if (!gameObject)
                return string.Empty;

            // Stopping at this object makes its descendants' paths start below it, which matches
            // the transform that setFieldValue and getFieldValue resolve from.
            if (gameObject == this.gameObject)
                return string.Empty;            

            Transform parent = gameObject.transform.parent;
            if (parent)
                return GetObjectPath(parent.gameObject) + "/" + gameObject.name;

            return "/" + gameObject.name;
        }

        if (obj is Component)
        {
            Component component = obj as Component;
            if (!component)
                return string.Empty;

            // "Type#n" for a later component of its type, as the references container writes it.
            string type = DynamicReferencesContainer.GetComponentName(component);

            if (component.gameObject == this.gameObject)
                return ":" + type;

            return GetObjectPath(component.gameObject) + ":" + type;
        }

        return string.Empty;
    }
    
    // relative path pointing to the member field to set
    // / denotes a GameObject, : denotes a component, # denotes an array index, . denotes a member field
    // ex: /path/to/some/gameobject:ComponentName#3.FieldName
    public void setFieldValue(string relPath, object value)
    {
        // The first '.' splits the object-and-component part from the field chain. relPath
        // therefore needs at least one '.', and a GameObject name containing '.' would be cut
        // there. "/Arm:Mover.speed" resolves "/Arm:Mover" from this transform and then sets speed
        // on it.
        relPath += "\n";
        string objName = parse(ref relPath, ".");
        // A path that resolves to a GameObject instead of a Component casts to null, and then
        // nothing is set.
        Component obj = GetObjectFromPath(objName, transform) as Component;
        if (!obj)
            return;

        setFieldValue(relPath, obj, value, obj);
    }

    /// <summary>
    /// Follows the same walk as getObjectInObject but assigns at the end, and it also finds private
    /// instance fields. An index past the end grows the list first: "items#4\n" on a two-element
    /// list stores value at 4, with nulls at 2 and 3. Continuing with '.' past a padded null stops
    /// at the null check.
    /// </summary>
    void setFieldValue(string relPath, object obj, object value, UnityEngine.Object reference)
    {
        if (obj == null)
            return;

        char nextDelimiter;
        string nextName = parse(ref relPath, new char[] { '.', '#', '\n' }, out nextDelimiter);

        FieldInfo fieldInfo = obj.GetType().GetField(nextName, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance);

        if (nextDelimiter == '#')
        {
            IList list = fieldInfo.GetValue(obj) as IList;
            if (list == null)
                return;

            string indexString = parse(ref relPath, new char[] { '.', '\n' }, out nextDelimiter);
            int index;
            if (!int.TryParse(indexString, out index))
                return;

            // if list not long enough, extend list with nulls
            if (list.Count < index + 1)
                EnsureListSize(list, index + 1);

            if (nextDelimiter == '\n')
                list[index] = value;

            else if (nextDelimiter == '.')
                setFieldValue(relPath, list[index], value, reference);

        }
        else
        {
            if (nextDelimiter == '\n')
                fieldInfo.SetValue(obj, value);

            else if (nextDelimiter == '.')
                setFieldValue(relPath, fieldInfo.GetValue(obj), value, reference);
        }
    }

    /// <summary>
    /// Reads with the same path split as setFieldValue; returns null when the object part is not a
    /// component.
    /// </summary>
    public object getFieldValue(string relPath)
    {
        relPath += "\n";
        string objName = parse(ref relPath, ".");
        Component obj = GetObjectFromPath(objName, transform) as Component;
        if (!obj)
            return null;

        return getFieldValue(relPath, obj, obj);
    }

    /// <summary>
    /// Reads along relPath like getObjectInObject but also reaches private instance fields. An
    /// index past the end of a list logs a warning and returns null instead of growing the list.
    /// </summary>
    object getFieldValue(string relPath, object obj, UnityEngine.Object reference)
    {
        if (obj == null)
            return null;

        char nextDelimiter;
        string nextName = parse(ref relPath, new char[] { '.', '#', '\n' }, out nextDelimiter);

        FieldInfo fieldInfo = obj.GetType().GetField(nextName, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance);

        if (nextDelimiter == '#')
        {
            IList list = fieldInfo.GetValue(obj) as IList;
            if (list == null)
                return null;

            string indexString = parse(ref relPath, new char[] { '.', '\n' }, out nextDelimiter);
            int index;
            if (!int.TryParse(indexString, out index))
                return null;

            if (list.Count < index + 1)
            {
                Debug.LogWarning("List Size too small for reference: " + indexString, reference);
                return null;
            }

            if (nextDelimiter == '\n')
                return list[index];

            if (nextDelimiter == '.')
                return getFieldValue(relPath, list[index], reference);

        }
        else
        {
            if (nextDelimiter == '\n')
                return fieldInfo.GetValue(obj);

            if (nextDelimiter == '.')
                return getFieldValue(relPath, fieldInfo.GetValue(obj), reference);
        }

        return null;
    }

    /// <summary>
    /// Gives every float field a new 0..1 FloatFieldConfig; configureNewFieldsForObject registers a
    /// field only when this returns a non-null value.
    /// </summary>
    public FieldConfig configure(float val)
    {
        return new FloatFieldConfig(0f, 1f);
    }

    /// <summary>
    /// Registers each float instance field of obj, private ones included, as prefix + "." + the
    /// field name, e.g. ":Mover#2.speed". A name already in config is skipped together with its
    /// nested fields, so existing settings and order survive repeated calls. New entries go to the
    /// end of configOrder and into config and are marked visible.
    /// </summary>
    public void configureNewFieldsForObject(object obj, string prefix, UnityEngine.Object reference)
    {
        FieldInfo[] fieldInfos = obj.GetType().GetFields(BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance);

        foreach (FieldInfo fieldInfo in fieldInfos)
        {
            string name = prefix + "." + fieldInfo.Name;

            if (config.ContainsKey(name))
                continue;

            object value = fieldInfo.GetValue(obj);

            FieldConfig fieldConfig = null;

            if (value is float) fieldConfig = configure((float)value);

            if (fieldConfig != null)
            {
                configOrder.Add(name);
                fieldConfig.visible = true;
                fieldConfig.name = name;
                config[name] = fieldConfig;
            }

            // Goes into non-null values whose type is a serializable nested class, so floats
            // inside such an inner class get paths like ":Mover.settings.speed"; strings are not
            // nested types and are not entered.
            if (value != null && value.GetType().IsSerializable
                && value.GetType ().IsClass 
                && value.GetType ().IsNested ) {
				configureNewFieldsForObject (value, name, reference);
			}

        }
    }

    /// <summary>
    /// Walks the transform tree depth first and names each component prefix + ":" + its type name.
    /// The second and later components of the same type get "#2", "#3" and so on, the numbering
    /// that GetObjectFromPath counts for '#'. Each child is visited with prefix + "/" + its name.
    /// </summary>
    public void configureNewFields(Transform obj, string prefix)
    {
        Component[] components = obj.GetComponents(typeof(Component));

        Dictionary<Type, int> encountered = new Dictionary<Type, int>();

        foreach (Component component in components)
        {
            string name = prefix + ":" + component.GetType().Name;

            if (encountered.ContainsKey(component.GetType()))
            {
                encountered[component.GetType()]++;
                name += "#" + encountered[component.GetType()];
            }
            else
                encountered[component.GetType()] = 1;

            configureNewFieldsForObject(component, name, component);
        }

        // recurse children
        for (int i = 0; i < obj.GetChildCount(); i++)
        {
            Transform child = obj.GetChild(i);
            configureNewFields(child, prefix + "/" + child.name);
        }
    }

    /// <summary>
    /// Starting at this transform with an empty prefix gives this object's components paths like
    /// ":Type" and its descendants paths like "/Child:Type". configList is then rebuilt in
    /// configOrder order so both lists stay aligned by index for initDictionary.
    /// </summary>
    public void configureNewFields()
    {
        configureNewFields(transform, String.Empty);

        configList.Clear();
        foreach (string name in configOrder)
        {
            FieldConfig fieldConfig = config[name];
            configList.Add(fieldConfig);
        }
    }

    /// <summary>
    /// Refills config from the parallel lists by index; configList must be at least as long as
    /// configOrder.
    /// </summary>
    void initDictionary()
    {
        config.Clear();

        for (int i = 0; i < configOrder.Count; i++)
        {
            string name = configOrder[i];
            FieldConfig fieldConfig = configList[i];
            config[name] = fieldConfig;
        }
    }

    /// <summary>
    /// Because of ExecuteInEditMode, this also runs in the editor, so config is rebuilt each time
    /// the component is enabled.
    /// </summary>
    void OnEnable()
    {
        initDictionary();
    }
}
