// Stand-in for the Unity engine (UnityEngine): Object, the base of every engine object (identity, destruction, cloning, searches).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.Serialization;

namespace UnityEngine
{
	/// <summary>
	/// Base class of everything the engine keeps. A destroyed object compares equal to null and
	/// converts to false.
	/// </summary>
	public class Object
	{
		private string m_Name = "";

		/// <summary>Set once the object has been destroyed (after the end of the frame for Destroy).</summary>
		internal bool destroyed { get; set; }

		/// <summary>The name of the object; a component shares the name of its GameObject.</summary>
		public string name
		{
			get
			{
				var component = this as Component;
				if ((object)component != null && (object)component.gameObject != null)
					return component.gameObject.name;
				return m_Name;
			}
			set
			{
				var component = this as Component;
				if ((object)component != null && (object)component.gameObject != null)
					component.gameObject.name = value;
				else
					m_Name = value;
			}
		}

		public override string ToString()
		{
			return name + " (" + GetType().FullName + ")";
		}

		public override bool Equals(object other)
		{
			var otherObject = other as Object;
			if ((object)otherObject == null && other != null)
				return false;
			return CompareBaseObjects(this, otherObject);
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		static bool CompareBaseObjects(Object a, Object b)
		{
			bool aNull = (object)a == null || a.destroyed;
			bool bNull = (object)b == null || b.destroyed;
			if (aNull || bNull)
				return aNull && bNull;
			return ReferenceEquals(a, b);
		}

		public static bool operator ==(Object x, Object y)
		{
			return CompareBaseObjects(x, y);
		}

		public static bool operator !=(Object x, Object y)
		{
			return !CompareBaseObjects(x, y);
		}

		public static implicit operator bool(Object exists)
		{
			return !CompareBaseObjects(exists, null);
		}

		/// <summary>
		/// Clones a GameObject hierarchy (or the GameObject of a component, returning the clone's
		/// component); other objects are copied member by member. The clone is a root object named
		/// "&lt;name&gt;(Clone)".
		/// </summary>
		public static Object Instantiate(Object original)
		{
			return Cloner.Clone(original, false, Vector3.zero, Quaternion.identity);
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			return Cloner.Clone(original, true, position, rotation);
		}

		/// <summary>Destroys the object at the end of the frame.</summary>
		public static void Destroy(Object obj)
		{
			Destroy(obj, 0f);
		}

		/// <summary>Destroys the object at the end of the frame in which t seconds of game time have passed.</summary>
		public static void Destroy(Object obj, float t)
		{
			if (obj == null)
				return;
			EngineLoop.ScheduleDestroy(obj, t);
		}

		public static void DestroyImmediate(Object obj)
		{
			DestroyNow(obj);
		}

		/// <summary>Keeps the GameObject (and its children) when a level is loaded.</summary>
		public static void DontDestroyOnLoad(Object target)
		{
			var go = GameObjectOf(target);
			if (go != null)
				go.keepOnLoad = true;
		}

		public static Object FindObjectOfType(Type type)
		{
			var found = FindObjects(type, false);
			return found.Length > 0 ? found[0] : null;
		}

		/// <summary>The live GameObjects or components of the type on active objects.</summary>
		public static Object[] FindObjectsOfType(Type type)
		{
			return FindObjects(type, false);
		}

		public static Object[] FindSceneObjectsOfType(Type type)
		{
			return FindObjects(type, false);
		}

		/// <summary>
		/// The live GameObjects or components of the type, in creation order; the array's element
		/// type is the given type, so callers may cast it (as in Unity).
		/// </summary>
		internal static Object[] FindObjects(Type type, bool includeInactive)
		{
			var result = new List<Object>();
			foreach (var go in GameObject.allLive)
			{
				if (go.destroyed || (!includeInactive && !go.activeInHierarchy))
					continue;
				if (type.IsInstanceOfType(go))
					result.Add(go);
				foreach (var component in go.componentList)
				{
					if (!component.destroyed && type.IsInstanceOfType(component))
						result.Add(component);
				}
			}
			var elementType = typeof(Object).IsAssignableFrom(type) ? type : typeof(Object);
			var array = (Object[])Array.CreateInstance(elementType, result.Count);
			result.CopyTo(array);
			return array;
		}

		internal static GameObject GameObjectOf(Object obj)
		{
			var go = obj as GameObject;
			if ((object)go != null)
				return go;
			var component = obj as Component;
			return (object)component != null ? component.gameObject : null;
		}

		/// <summary>
		/// Destroys at once: a GameObject with its children and components, a component alone
		/// (OnDisable if it was running, then OnDestroy if Awake ran), any other object by marking it.
		/// </summary>
		internal static void DestroyNow(Object obj)
		{
			if (obj == null)
				return;
			var go = obj as GameObject;
			if ((object)go != null)
			{
				go.DestroyHierarchy();
				return;
			}
			var component = obj as Component;
			if ((object)component != null)
			{
				if (component is Transform)
				{
					Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead (" + component.name + ").");
					return;
				}
				component.gameObject.DestroyComponent(component);
				return;
			}
			obj.destroyed = true;
		}

		internal Object ShallowCopy()
		{
			return (Object)MemberwiseClone();
		}
	}

	/// <summary>
	/// Instantiate: copies a hierarchy with its components. Fields are copied as the engine
	/// serializes them: for the project's types the public (not [NonSerialized]) and
	/// [SerializeField] fields of serializable types; for the engine's component types all fields
	/// but the core bookkeeping. References to objects inside the source hierarchy point at the
	/// clones, also inside arrays, lists and [Serializable] classes, which are copied.
	/// </summary>
	static class Cloner
	{
		const BindingFlags DeclaredFields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		internal static Object Clone(Object original, bool place, Vector3 position, Quaternion rotation)
		{
			if (original == null)
				throw new ArgumentException("The thing you want to instantiate is null.");
			var sourceGo = Object.GameObjectOf(original);
			if ((object)sourceGo == null)
			{
				var copy = original.ShallowCopy();
				copy.destroyed = false;
				copy.name = original.name + "(Clone)";
				return copy;
			}

			var map = new Dictionary<Object, Object>();
			var pairs = new List<KeyValuePair<Component, Component>>();
			var cloneGo = CloneHierarchy(sourceGo, map, pairs);
			foreach (var pair in pairs)
				CopyComponent(pair.Key, pair.Value, map);

			cloneGo.name = sourceGo.name + "(Clone)";
			cloneGo.transform.position = place ? position : sourceGo.transform.position;
			cloneGo.transform.rotation = place ? rotation : sourceGo.transform.rotation;
			cloneGo.transform.localScale = sourceGo.transform.localScale;

			cloneGo.RefreshActivation();
			return map[original];
		}

		static GameObject CloneHierarchy(GameObject source, Dictionary<Object, Object> map, List<KeyValuePair<Component, Component>> pairs)
		{
			var clone = new GameObject(source.name);
			clone.tag = source.tag;
			clone.layer = source.layer;
			clone.SetActiveSelfSilently(source.activeSelf);
			map[source] = clone;
			map[source.transform] = clone.transform;
			clone.transform.localPosition = source.transform.localPosition;
			clone.transform.localRotation = source.transform.localRotation;
			clone.transform.localScale = source.transform.localScale;

			foreach (var component in source.componentList.ToArray())
			{
				if (component is Transform || component.destroyed)
					continue;
				var copy = (Component)Activator.CreateInstance(component.GetType(), true);
				clone.AttachComponent(copy);
				map[component] = copy;
				pairs.Add(new KeyValuePair<Component, Component>(component, copy));
			}
			for (int i = 0; i < source.transform.childCount; i++)
			{
				var child = CloneHierarchy(source.transform.GetChild(i).gameObject, map, pairs);
				child.transform.AttachToParentSilently(clone.transform);
			}
			return clone;
		}

		static void CopyComponent(Component source, Component target, Dictionary<Object, Object> map)
		{
			for (var type = source.GetType(); type != null && !IsCoreType(type); type = type.BaseType)
			{
				bool engineType = type.Assembly == typeof(Object).Assembly;
				foreach (var field in type.GetFields(DeclaredFields))
				{
					if (!engineType && !IsSerializedField(field))
						continue;
					field.SetValue(target, CopyValue(field.GetValue(source), map, 0));
				}
			}
			var behaviour = source as Behaviour;
			if ((object)behaviour != null)
				((Behaviour)target).SetEnabledSilently(behaviour.enabled);
		}

		/// <summary>
		/// As the engine's serializer does for a new script: serialized arrays, lists and
		/// [Serializable] class fields left null get empty instances.
		/// </summary>
		internal static void FillSerializedDefaults(Component component)
		{
			for (var type = component.GetType(); type != null && !IsCoreType(type) && type.Assembly != typeof(Object).Assembly; type = type.BaseType)
			{
				foreach (var field in type.GetFields(DeclaredFields))
				{
					if (!IsSerializedField(field) || field.GetValue(component) != null || typeof(Object).IsAssignableFrom(field.FieldType) || field.FieldType == typeof(string))
						continue;
					if (field.FieldType.IsArray)
						field.SetValue(component, Array.CreateInstance(field.FieldType.GetElementType(), 0));
					else if (field.FieldType.GetConstructor(Type.EmptyTypes) != null)
						field.SetValue(component, Activator.CreateInstance(field.FieldType));
				}
			}
		}

		static bool IsCoreType(Type type)
		{
			return type == typeof(MonoBehaviour) || type == typeof(Behaviour) || type == typeof(Component)
				|| type == typeof(Object) || type == typeof(Transform) || type == typeof(object);
		}

		static bool IsSerializedField(FieldInfo field)
		{
			if (field.IsNotSerialized || field.IsInitOnly || field.IsLiteral)
				return false;
			if (!field.IsPublic && !field.IsDefined(typeof(SerializeField), true))
				return false;
			return IsSerializableType(field.FieldType);
		}

		static bool IsSerializableType(Type type)
		{
			if (type.IsPrimitive || type.IsEnum || type == typeof(string) || typeof(Object).IsAssignableFrom(type))
				return true;
			if (type.IsArray)
				return type.GetArrayRank() == 1 && IsSerializableType(type.GetElementType());
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
				return IsSerializableType(type.GetGenericArguments()[0]);
			if (type.IsValueType)
				return true;
			return IsSerializableClass(type);
		}

		static bool IsSerializableClass(Type type)
		{
			return type.IsClass && type.IsSerializable && !type.IsAbstract && !type.IsGenericType
				&& !typeof(Delegate).IsAssignableFrom(type) && !(type.Namespace ?? "").StartsWith("System");
		}

		static object CopyValue(object value, Dictionary<Object, Object> map, int depth)
		{
			if (value == null)
				return null;
			var unityObject = value as Object;
			if ((object)unityObject != null)
			{
				Object mapped;
				return map.TryGetValue(unityObject, out mapped) ? mapped : unityObject;
			}
			var type = value.GetType();
			if (type.IsValueType || type == typeof(string) || depth > 10)
				return value;
			var array = value as Array;
			if (array != null)
			{
				if (array.Rank != 1)
					return value;
				var newArray = Array.CreateInstance(type.GetElementType(), array.Length);
				for (int i = 0; i < array.Length; i++)
					newArray.SetValue(CopyValue(array.GetValue(i), map, depth + 1), i);
				return newArray;
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				var list = (IList)Activator.CreateInstance(type);
				foreach (var item in (IList)value)
					list.Add(CopyValue(item, map, depth + 1));
				return list;
			}
			if (!IsSerializableClass(type))
				return value;
			var copy = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
				? Activator.CreateInstance(type, true)
				: FormatterServices.GetUninitializedObject(type);
			for (var t = type; t != null && t != typeof(object); t = t.BaseType)
			{
				bool engineType = t.Assembly == typeof(Object).Assembly;
				foreach (var field in t.GetFields(DeclaredFields))
				{
					if (!engineType && !IsSerializedField(field))
						continue;
					field.SetValue(copy, CopyValue(field.GetValue(value), map, depth + 1));
				}
			}
			return copy;
		}
	}
}
