// Stand-in for the save-game serializer package (Unity Serializer): LevelSerializer writes the state
// of the scene's objects (active flag, local transform, the serializable fields and enabled flag of
// each MonoBehaviour) to XML text, and puts such text back onto the objects of the same paths.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text;
using System.Xml;
using UnityEngine;

/// <summary>
/// Saves and restores the state of the scene's objects. Objects are matched by their path from the
/// root (names joined with '/', a later one of same-named siblings followed by "[index]"); the
/// scene is expected to be built again before a load, so nothing is created.
/// </summary>
public static class LevelSerializer
{
	/// <summary>
	/// The games kept by SaveGame: the text of SerializeLevel, by name.
	/// </summary>
	public static readonly Dictionary<string, string> SavedGames = new Dictionary<string, string>();

	static readonly CultureInfo Invariant = CultureInfo.InvariantCulture;

	/// <summary>
	/// Keeps the current state of the scene under the given name in SavedGames, replacing a game
	/// of the same name.
	/// </summary>
	public static void SaveGame(string name)
	{
		SavedGames[name] = SerializeLevel();
	}

	/// <summary>
	/// Returns the state of every live object as XML text.
	/// </summary>
	public static string SerializeLevel()
	{
		var text = new StringBuilder();
		var settings = new XmlWriterSettings { Indent = true, IndentChars = "\t", OmitXmlDeclaration = true };
		using (XmlWriter writer = XmlWriter.Create(text, settings))
		{
			writer.WriteStartElement("Level");
			foreach (KeyValuePair<string, GameObject> entry in ObjectsByPath())
			{
				WriteObject(writer, entry.Key, entry.Value);
			}
			writer.WriteEndElement();
		}
		return text.ToString();
	}

	/// <summary>
	/// Puts the state written by SerializeLevel back onto the objects that now have the same paths.
	/// Saved objects or components that no longer exist are passed over. The active flags are set
	/// last, parents before children.
	/// </summary>
	public static void LoadSavedLevel(string data)
	{
		var current = new Dictionary<string, GameObject>();
		foreach (KeyValuePair<string, GameObject> entry in ObjectsByPath())
		{
			if (!current.ContainsKey(entry.Key))
			{
				current.Add(entry.Key, entry.Value);
			}
		}

		var document = new XmlDocument();
		document.LoadXml(data);
		var activeFlags = new List<KeyValuePair<GameObject, bool>>();
		foreach (XmlElement objectElement in document.DocumentElement.SelectNodes("Object"))
		{
			GameObject go;
			if (!current.TryGetValue(objectElement.GetAttribute("path"), out go))
			{
				continue;
			}
			ReadObject(objectElement, go);
			activeFlags.Add(new KeyValuePair<GameObject, bool>(go, bool.Parse(objectElement.GetAttribute("active"))));
		}

		activeFlags.Sort((a, b) => Depth(a.Key.transform).CompareTo(Depth(b.Key.transform)));
		foreach (KeyValuePair<GameObject, bool> flag in activeFlags)
		{
			if (flag.Key.activeSelf != flag.Value)
			{
				flag.Key.SetActive(flag.Value);
			}
		}
	}

	/// <summary>
	/// The live objects with their paths, in the order the engine lists them.
	/// </summary>
	static List<KeyValuePair<string, GameObject>> ObjectsByPath()
	{
		var objects = new List<GameObject>();
		var roots = new List<GameObject>();
		foreach (UnityEngine.Object found in Resources.FindObjectsOfTypeAll(typeof(GameObject)))
		{
			var go = found as GameObject;
			if (go == null)
			{
				continue;
			}
			objects.Add(go);
			if (go.transform.parent == null)
			{
				roots.Add(go);
			}
		}

		var result = new List<KeyValuePair<string, GameObject>>();
		foreach (GameObject go in objects)
		{
			result.Add(new KeyValuePair<string, GameObject>(PathOf(go.transform, roots), go));
		}
		return result;
	}

	static string PathOf(Transform transform, List<GameObject> roots)
	{
		string name = transform.gameObject.name;
		int index = 0;
		Transform parent = transform.parent;
		if (parent == null)
		{
			foreach (GameObject root in roots)
			{
				if (root == transform.gameObject)
				{
					break;
				}
				if (root.name == name)
				{
					index++;
				}
			}
		}
		else
		{
			for (int i = 0; i < parent.childCount; i++)
			{
				Transform sibling = parent.GetChild(i);
				if (sibling == transform)
				{
					break;
				}
				if (sibling.gameObject.name == name)
				{
					index++;
				}
			}
		}

		string part = index == 0 ? name : name + "[" + index + "]";
		return parent == null ? part : PathOf(parent, roots) + "/" + part;
	}

	static int Depth(Transform transform)
	{
		int depth = 0;
		for (Transform parent = transform.parent; parent != null; parent = parent.parent)
		{
			depth++;
		}
		return depth;
	}

	static void WriteObject(XmlWriter writer, string path, GameObject go)
	{
		writer.WriteStartElement("Object");
		writer.WriteAttributeString("path", path);
		writer.WriteAttributeString("active", go.activeSelf.ToString());

		Transform transform = go.transform;
		writer.WriteStartElement("Transform");
		writer.WriteAttributeString("position", Format(transform.localPosition));
		writer.WriteAttributeString("rotation", Format(transform.localRotation));
		writer.WriteAttributeString("scale", Format(transform.localScale));
		writer.WriteEndElement();

		var counts = new Dictionary<string, int>();
		foreach (MonoBehaviour behaviour in go.GetComponents<MonoBehaviour>())
		{
			if (behaviour == null)
			{
				continue;
			}
			Type type = behaviour.GetType();
			int index;
			counts.TryGetValue(type.FullName, out index);
			counts[type.FullName] = index + 1;

			writer.WriteStartElement("Component");
			writer.WriteAttributeString("type", type.FullName);
			writer.WriteAttributeString("index", index.ToString(Invariant));
			writer.WriteAttributeString("enabled", behaviour.enabled.ToString());
			foreach (FieldInfo field in SerializableFields(type))
			{
				WriteField(writer, field, field.GetValue(behaviour));
			}
			writer.WriteEndElement();
		}
		writer.WriteEndElement();
	}

	static void ReadObject(XmlElement objectElement, GameObject go)
	{
		var transformElement = (XmlElement)objectElement.SelectSingleNode("Transform");
		Transform transform = go.transform;
		transform.localPosition = (Vector3)Parse(typeof(Vector3), transformElement.GetAttribute("position"));
		transform.localRotation = (Quaternion)Parse(typeof(Quaternion), transformElement.GetAttribute("rotation"));
		transform.localScale = (Vector3)Parse(typeof(Vector3), transformElement.GetAttribute("scale"));

		MonoBehaviour[] behaviours = go.GetComponents<MonoBehaviour>();
		foreach (XmlElement componentElement in objectElement.SelectNodes("Component"))
		{
			MonoBehaviour behaviour = FindBehaviour(behaviours, componentElement.GetAttribute("type"),
				int.Parse(componentElement.GetAttribute("index"), Invariant));
			if (behaviour == null)
			{
				continue;
			}
			var fields = new Dictionary<string, FieldInfo>();
			foreach (FieldInfo field in SerializableFields(behaviour.GetType()))
			{
				fields[field.Name] = field;
			}
			foreach (XmlElement fieldElement in componentElement.SelectNodes("Field"))
			{
				FieldInfo field;
				if (fields.TryGetValue(fieldElement.GetAttribute("name"), out field))
				{
					field.SetValue(behaviour, ReadValue(fieldElement, field.FieldType));
				}
			}
			bool enabled = bool.Parse(componentElement.GetAttribute("enabled"));
			if (behaviour.enabled != enabled)
			{
				behaviour.enabled = enabled;
			}
		}
	}

	/// <summary>
	/// The index-th behaviour of the given type name, or null.
	/// </summary>
	static MonoBehaviour FindBehaviour(MonoBehaviour[] behaviours, string typeName, int index)
	{
		foreach (MonoBehaviour behaviour in behaviours)
		{
			if (behaviour != null && behaviour.GetType().FullName == typeName)
			{
				if (index == 0)
				{
					return behaviour;
				}
				index--;
			}
		}
		return null;
	}

	/// <summary>
	/// The fields the engine would serialize (public or [SerializeField], not [NonSerialized], not
	/// [DoNotSerialize]) whose type this serializer writes, from the type up to MonoBehaviour.
	/// </summary>
	static List<FieldInfo> SerializableFields(Type type)
	{
		var result = new List<FieldInfo>();
		var names = new HashSet<string>();
		const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		for (Type current = type; current != null && current != typeof(MonoBehaviour); current = current.BaseType)
		{
			foreach (FieldInfo field in current.GetFields(flags))
			{
				if (!field.IsPublic && !field.IsDefined(typeof(SerializeField), true))
				{
					continue;
				}
				if (field.IsNotSerialized || field.IsInitOnly || field.IsDefined(typeof(DoNotSerialize), true))
				{
					continue;
				}
				if (!IsSimple(field.FieldType) && ElementType(field.FieldType) == null)
				{
					continue;
				}
				if (names.Add(field.Name))
				{
					result.Add(field);
				}
			}
		}
		return result;
	}

	/// <summary>
	/// Whether a single value of this type is written.
	/// </summary>
	static bool IsSimple(Type type)
	{
		return type == typeof(int) || type == typeof(float) || type == typeof(bool) || type == typeof(string)
			|| type.IsEnum || type == typeof(Vector2) || type == typeof(Vector3) || type == typeof(Vector4)
			|| type == typeof(Quaternion) || type == typeof(Color);
	}

	/// <summary>
	/// The element type of an array or List of written values, or null.
	/// </summary>
	static Type ElementType(Type type)
	{
		Type element = null;
		if (type.IsArray && type.GetArrayRank() == 1)
		{
			element = type.GetElementType();
		}
		else if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
		{
			element = type.GetGenericArguments()[0];
		}
		return element != null && IsSimple(element) ? element : null;
	}

	static void WriteField(XmlWriter writer, FieldInfo field, object value)
	{
		writer.WriteStartElement("Field");
		writer.WriteAttributeString("name", field.Name);
		if (value == null)
		{
			writer.WriteAttributeString("null", "True");
		}
		else if (IsSimple(field.FieldType))
		{
			writer.WriteAttributeString("value", Format(value));
		}
		else
		{
			foreach (object item in (IEnumerable)value)
			{
				writer.WriteStartElement("Item");
				if (item == null)
				{
					writer.WriteAttributeString("null", "True");
				}
				else
				{
					writer.WriteAttributeString("value", Format(item));
				}
				writer.WriteEndElement();
			}
		}
		writer.WriteEndElement();
	}

	static object ReadValue(XmlElement element, Type type)
	{
		if (element.GetAttribute("null") == "True")
		{
			return null;
		}
		if (IsSimple(type))
		{
			return Parse(type, element.GetAttribute("value"));
		}

		Type elementType = ElementType(type);
		var items = new List<object>();
		foreach (XmlElement itemElement in element.SelectNodes("Item"))
		{
			items.Add(ReadValue(itemElement, elementType));
		}
		if (type.IsArray)
		{
			Array array = Array.CreateInstance(elementType, items.Count);
			for (int i = 0; i < items.Count; i++)
			{
				array.SetValue(items[i], i);
			}
			return array;
		}
		var list = (IList)Activator.CreateInstance(type);
		foreach (object item in items)
		{
			list.Add(item);
		}
		return list;
	}

	static string Format(object value)
	{
		if (value is float)
		{
			return ((float)value).ToString("R", Invariant);
		}
		if (value is int)
		{
			return ((int)value).ToString(Invariant);
		}
		if (value is Vector2)
		{
			var v = (Vector2)value;
			return Format(v.x, v.y);
		}
		if (value is Vector3)
		{
			var v = (Vector3)value;
			return Format(v.x, v.y, v.z);
		}
		if (value is Vector4)
		{
			var v = (Vector4)value;
			return Format(v.x, v.y, v.z, v.w);
		}
		if (value is Quaternion)
		{
			var q = (Quaternion)value;
			return Format(q.x, q.y, q.z, q.w);
		}
		if (value is Color)
		{
			var c = (Color)value;
			return Format(c.r, c.g, c.b, c.a);
		}
		// string, bool and enums (by name)
		return value.ToString();
	}

	static string Format(params float[] values)
	{
		var parts = new string[values.Length];
		for (int i = 0; i < values.Length; i++)
		{
			parts[i] = values[i].ToString("R", Invariant);
		}
		return string.Join(" ", parts);
	}

	static object Parse(Type type, string text)
	{
		if (type == typeof(string))
		{
			return text;
		}
		if (type == typeof(int))
		{
			return int.Parse(text, Invariant);
		}
		if (type == typeof(float))
		{
			return float.Parse(text, Invariant);
		}
		if (type == typeof(bool))
		{
			return bool.Parse(text);
		}
		if (type.IsEnum)
		{
			return Enum.Parse(type, text);
		}

		string[] parts = text.Split(' ');
		var f = new float[parts.Length];
		for (int i = 0; i < parts.Length; i++)
		{
			f[i] = float.Parse(parts[i], Invariant);
		}
		if (type == typeof(Vector2))
		{
			return new Vector2(f[0], f[1]);
		}
		if (type == typeof(Vector3))
		{
			return new Vector3(f[0], f[1], f[2]);
		}
		if (type == typeof(Vector4))
		{
			return new Vector4(f[0], f[1], f[2], f[3]);
		}
		if (type == typeof(Quaternion))
		{
			return new Quaternion { x = f[0], y = f[1], z = f[2], w = f[3] };
		}
		return new Color(f[0], f[1], f[2], f[3]);
	}
}
