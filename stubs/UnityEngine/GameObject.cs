// Stand-in for the Unity engine (UnityEngine): GameObject, its components, activation and messages, and the registry of live objects.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// An object of the scene: a transform, a list of components, an active switch. Every live
	/// GameObject is kept in a registry until it is destroyed.
	/// </summary>
	public sealed class GameObject : Object
	{
		static readonly List<GameObject> s_All = new List<GameObject>();

		private readonly List<Component> m_Components = new List<Component>();
		private readonly Transform m_Transform;
		private bool m_ActiveSelf = true;
		private string m_Tag = "Untagged";
		private int m_Layer;

		public GameObject() : this("New Game Object")
		{
		}

		public GameObject(string name)
		{
			this.name = name;
			m_Transform = new Transform();
			AttachComponent(m_Transform);
			s_All.Add(this);
		}

		/// <summary>All GameObjects not destroyed, in creation order.</summary>
		internal static List<GameObject> allLive
		{
			get { return s_All; }
		}

		internal List<Component> componentList
		{
			get { return m_Components; }
		}

		/// <summary>Marked by DontDestroyOnLoad: kept (with its children) when a level is loaded.</summary>
		internal bool keepOnLoad { get; set; }

		public Transform transform
		{
			get { return m_Transform; }
		}

		public GameObject gameObject
		{
			get { return this; }
		}

		public string tag
		{
			get { return m_Tag; }
			set { m_Tag = value; }
		}

		public int layer
		{
			get { return m_Layer; }
			set { m_Layer = value; }
		}

		/// <summary>The old (Unity 3) switch: reads activeInHierarchy, writes SetActive.</summary>
		public bool active
		{
			get { return activeInHierarchy; }
			set { SetActive(value); }
		}

		public bool activeSelf
		{
			get { return m_ActiveSelf; }
		}

		/// <summary>Active itself and all its parents.</summary>
		public bool activeInHierarchy
		{
			get
			{
				for (var t = m_Transform; (object)t != null; t = t.parent)
				{
					if (!t.gameObject.m_ActiveSelf)
						return false;
				}
				return true;
			}
		}

		public void SetActive(bool value)
		{
			if (m_ActiveSelf == value)
				return;
			m_ActiveSelf = value;
			RefreshActivation();
		}

		/// <summary>Sets the switch of this object and of every descendant.</summary>
		public void SetActiveRecursively(bool state)
		{
			foreach (var go in Subtree())
				go.m_ActiveSelf = state;
			RefreshActivation();
		}

		internal void SetActiveSelfSilently(bool value)
		{
			m_ActiveSelf = value;
		}

		/// <summary>Sends Awake/OnEnable/OnDisable to the scripts of this object and its descendants whose state changed.</summary>
		internal void RefreshActivation()
		{
			foreach (var go in Subtree())
			{
				foreach (var component in go.m_Components.ToArray())
				{
					var behaviour = component as MonoBehaviour;
					if ((object)behaviour != null)
						behaviour.UpdateState();
				}
			}
		}

		/// <summary>This object and all its descendants, parents before children.</summary>
		internal List<GameObject> Subtree()
		{
			var list = new List<GameObject>();
			CollectSubtree(list);
			return list;
		}

		void CollectSubtree(List<GameObject> list)
		{
			list.Add(this);
			for (int i = 0; i < m_Transform.childCount; i++)
				m_Transform.GetChild(i).gameObject.CollectSubtree(list);
		}

		public Rigidbody rigidbody
		{
			get { return GetComponent<Rigidbody>(); }
		}

		public Renderer renderer
		{
			get { return GetComponent<Renderer>(); }
		}

		public AudioSource audio
		{
			get { return GetComponent<AudioSource>(); }
		}

		public Camera camera
		{
			get { return GetComponent<Camera>(); }
		}

		public Collider collider
		{
			get { return GetComponent<Collider>(); }
		}

		public Animation animation
		{
			get { return GetComponent<Animation>(); }
		}

		public ParticleEmitter particleEmitter
		{
			get { return GetComponent<ParticleEmitter>(); }
		}

		public ParticleSystem particleSystem
		{
			get { return GetComponent<ParticleSystem>(); }
		}

		/// <summary>
		/// Adds a component of the type (first the ones its [RequireComponent] asks for); a script
		/// gets Awake at once if the object is active, then OnEnable.
		/// </summary>
		public Component AddComponent(Type componentType)
		{
			if (componentType == null || !typeof(Component).IsAssignableFrom(componentType) || componentType.IsAbstract || componentType == typeof(Transform))
			{
				Debug.LogError("AddComponent: cannot add a component of type " + componentType + " to '" + name + "'.");
				return null;
			}
			// As in the engine, an object holds at most one renderer.
			if (typeof(Renderer).IsAssignableFrom(componentType) && GetComponent(typeof(Renderer)) != null)
			{
				Debug.LogError("AddComponent: cannot add " + componentType.Name + " to '" + name + "' because it conflicts with its existing renderer.");
				return null;
			}
			foreach (RequireComponent require in componentType.GetCustomAttributes(typeof(RequireComponent), true))
			{
				var required = require.m_Type0;
				if (required != null && !required.IsAbstract && GetComponent(required) == null)
					AddComponent(required);
			}
			var component = (Component)Activator.CreateInstance(componentType, true);
			Cloner.FillSerializedDefaults(component);
			AttachComponent(component);
			var behaviour = component as MonoBehaviour;
			if ((object)behaviour != null)
				behaviour.UpdateState();
			return component;
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		internal void AttachComponent(Component component)
		{
			component.SetGameObject(this);
			m_Components.Add(component);
		}

		public Component GetComponent(Type type)
		{
			foreach (var component in m_Components)
			{
				if (!component.destroyed && type.IsInstanceOfType(component))
					return component;
			}
			return null;
		}

		public T GetComponent<T>() where T : Component
		{
			return (T)GetComponent(typeof(T));
		}

		/// <summary>The first component whose class has that name.</summary>
		public Component GetComponent(string type)
		{
			foreach (var component in m_Components)
			{
				if (!component.destroyed && component.GetType().Name == type)
					return component;
			}
			return null;
		}

		public Component[] GetComponents(Type type)
		{
			var list = new List<Component>();
			CollectComponents(type, list);
			return ToArray(type, list);
		}

		public T[] GetComponents<T>() where T : Component
		{
			return (T[])GetComponents(typeof(T));
		}

		/// <summary>The first component of the type on this object or a descendant, depth first; active objects only.</summary>
		public Component GetComponentInChildren(Type type)
		{
			if (!activeInHierarchy)
				return null;
			var component = GetComponent(type);
			if (component != null)
				return component;
			for (int i = 0; i < m_Transform.childCount; i++)
			{
				component = m_Transform.GetChild(i).gameObject.GetComponentInChildren(type);
				if (component != null)
					return component;
			}
			return null;
		}

		public T GetComponentInChildren<T>() where T : Component
		{
			return (T)GetComponentInChildren(typeof(T));
		}

		public Component[] GetComponentsInChildren(Type type)
		{
			return GetComponentsInChildren(type, false);
		}

		/// <summary>The components of the type on this object and its descendants; inactive objects only when asked.</summary>
		public Component[] GetComponentsInChildren(Type type, bool includeInactive)
		{
			var list = new List<Component>();
			CollectInChildren(type, includeInactive, list);
			return ToArray(type, list);
		}

		public T[] GetComponentsInChildren<T>() where T : Component
		{
			return (T[])GetComponentsInChildren(typeof(T), false);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive) where T : Component
		{
			return (T[])GetComponentsInChildren(typeof(T), includeInactive);
		}

		void CollectComponents(Type type, List<Component> list)
		{
			foreach (var component in m_Components)
			{
				if (!component.destroyed && type.IsInstanceOfType(component))
					list.Add(component);
			}
		}

		void CollectInChildren(Type type, bool includeInactive, List<Component> list)
		{
			if (!includeInactive && !activeInHierarchy)
				return;
			CollectComponents(type, list);
			for (int i = 0; i < m_Transform.childCount; i++)
				m_Transform.GetChild(i).gameObject.CollectInChildren(type, includeInactive, list);
		}

		static Component[] ToArray(Type type, List<Component> list)
		{
			var elementType = typeof(Component).IsAssignableFrom(type) ? type : typeof(Component);
			var array = (Component[])Array.CreateInstance(elementType, list.Count);
			list.CopyTo(array);
			return array;
		}

		public void SendMessage(string methodName)
		{
			SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
		}

		public void SendMessage(string methodName, object value)
		{
			SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
		}

		public void SendMessage(string methodName, SendMessageOptions options)
		{
			SendMessage(methodName, null, options);
		}

		/// <summary>Calls the method of that name on every script of this object (not on an inactive object).</summary>
		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			if (!activeInHierarchy)
				return;
			if (!SendToScripts(methodName, value) && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		public void BroadcastMessage(string methodName)
		{
			BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver);
		}

		public void BroadcastMessage(string methodName, object parameter)
		{
			BroadcastMessage(methodName, parameter, SendMessageOptions.RequireReceiver);
		}

		public void BroadcastMessage(string methodName, SendMessageOptions options)
		{
			BroadcastMessage(methodName, null, options);
		}

		/// <summary>SendMessage to this object and every active descendant.</summary>
		public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options)
		{
			bool received = false;
			foreach (var go in Subtree())
			{
				if (go.activeInHierarchy && go.SendToScripts(methodName, parameter))
					received = true;
			}
			if (!received && options == SendMessageOptions.RequireReceiver && activeInHierarchy)
				Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
		}

		bool SendToScripts(string methodName, object value)
		{
			bool received = false;
			foreach (var component in m_Components.ToArray())
			{
				var behaviour = component as MonoBehaviour;
				if ((object)behaviour != null && !behaviour.destroyed && Messages.SendWithValue(behaviour, methodName, value))
					received = true;
			}
			return received;
		}

		/// <summary>
		/// An active object by name; a name with '/' is a path from an object ("/a/b": from a
		/// root object) down through its children.
		/// </summary>
		public static GameObject Find(string name)
		{
			bool fromRoot = name.StartsWith("/");
			var path = fromRoot ? name.Substring(1) : name;
			int slash = path.IndexOf('/');
			var first = slash < 0 ? path : path.Substring(0, slash);
			var rest = slash < 0 ? null : path.Substring(slash + 1);
			foreach (var go in s_All.ToArray())
			{
				if (go.destroyed || go.name != first || !go.activeInHierarchy || (fromRoot && (object)go.transform.parent != null))
					continue;
				if (rest == null)
					return go;
				var found = go.transform.Find(rest);
				if (found != null && found.gameObject.activeInHierarchy)
					return found.gameObject;
			}
			return null;
		}

		/// <summary>Destroys a component at once: OnDisable if it was running, OnDestroy if Awake ran.</summary>
		internal void DestroyComponent(Component component)
		{
			var behaviour = component as MonoBehaviour;
			if ((object)behaviour != null)
			{
				if (behaviour.enabledState)
				{
					behaviour.enabledState = false;
					Messages.Send(behaviour, "OnDisable");
				}
				if (behaviour.awakeCalled)
					Messages.Send(behaviour, "OnDestroy");
				EngineLoop.Forget(behaviour);
			}
			m_Components.RemoveAll(c => ReferenceEquals(c, component));
			component.destroyed = true;
		}

		/// <summary>
		/// Destroys this object and its descendants at once: OnDisable for the running scripts,
		/// then OnDestroy for the awakened ones, then everything is marked destroyed.
		/// </summary>
		internal void DestroyHierarchy()
		{
			if (destroyed)
				return;
			var subtree = Subtree();
			foreach (var go in subtree)
			{
				foreach (var component in go.m_Components.ToArray())
				{
					var behaviour = component as MonoBehaviour;
					if ((object)behaviour != null && behaviour.enabledState && !behaviour.destroyed)
					{
						behaviour.enabledState = false;
						Messages.Send(behaviour, "OnDisable");
					}
				}
			}
			foreach (var go in subtree)
			{
				foreach (var component in go.m_Components.ToArray())
				{
					var behaviour = component as MonoBehaviour;
					if ((object)behaviour != null && behaviour.awakeCalled && !behaviour.destroyed)
						Messages.Send(behaviour, "OnDestroy");
				}
			}
			m_Transform.DetachFromParent();
			var set = new HashSet<GameObject>(subtree);
			foreach (var go in subtree)
			{
				foreach (var component in go.m_Components)
				{
					var behaviour = component as MonoBehaviour;
					if ((object)behaviour != null)
						EngineLoop.Forget(behaviour);
					component.destroyed = true;
				}
				go.destroyed = true;
			}
			s_All.RemoveAll(set.Contains);
		}
	}
}
