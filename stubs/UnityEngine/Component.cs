// Stand-in for the Unity engine (UnityEngine): Component, the base of everything attached to a GameObject.
using System;

namespace UnityEngine
{
	/// <summary>Something attached to a GameObject; the lookups delegate to the GameObject.</summary>
	public class Component : Object
	{
		private GameObject m_GameObject;

		/// <summary>The GameObject this component is attached to.</summary>
		public GameObject gameObject
		{
			get { return m_GameObject; }
		}

		public Transform transform
		{
			// Gives null when no GameObject has been set, where the other members here throw
			// NullReferenceException; in Unity a component always has its GameObject.
			get { return (object)m_GameObject != null ? m_GameObject.transform : null; }
		}

		public string tag
		{
			get { return m_GameObject.tag; }
			set { m_GameObject.tag = value; }
		}

		/// <summary>
		/// Unity has no such setter; there the engine fixes a component's GameObject when the
		/// component is added.
		/// </summary>
		internal void SetGameObject(GameObject go)
		{
			m_GameObject = go;
		}

		public Rigidbody rigidbody
		{
			get { return m_GameObject.rigidbody; }
		}

		public Renderer renderer
		{
			get { return m_GameObject.renderer; }
		}

		public AudioSource audio
		{
			get { return m_GameObject.audio; }
		}

		public Camera camera
		{
			get { return m_GameObject.camera; }
		}

		public Collider collider
		{
			get { return m_GameObject.collider; }
		}

		public Animation animation
		{
			get { return m_GameObject.animation; }
		}

		public ParticleEmitter particleEmitter
		{
			get { return m_GameObject.particleEmitter; }
		}

		public ParticleSystem particleSystem
		{
			get { return m_GameObject.particleSystem; }
		}

		public Component GetComponent(Type type)
		{
			return m_GameObject.GetComponent(type);
		}

		public T GetComponent<T>() where T : Component
		{
			return m_GameObject.GetComponent<T>();
		}

		public Component GetComponent(string type)
		{
			return m_GameObject.GetComponent(type);
		}

		public Component[] GetComponents(Type type)
		{
			return m_GameObject.GetComponents(type);
		}

		public T[] GetComponents<T>() where T : Component
		{
			return m_GameObject.GetComponents<T>();
		}

		public Component GetComponentInChildren(Type type)
		{
			return m_GameObject.GetComponentInChildren(type);
		}

		public T GetComponentInChildren<T>() where T : Component
		{
			return m_GameObject.GetComponentInChildren<T>();
		}

		public Component[] GetComponentsInChildren(Type type)
		{
			return m_GameObject.GetComponentsInChildren(type);
		}

		public Component[] GetComponentsInChildren(Type type, bool includeInactive)
		{
			return m_GameObject.GetComponentsInChildren(type, includeInactive);
		}

		public T[] GetComponentsInChildren<T>() where T : Component
		{
			return m_GameObject.GetComponentsInChildren<T>();
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive) where T : Component
		{
			return m_GameObject.GetComponentsInChildren<T>(includeInactive);
		}

		public void SendMessage(string methodName)
		{
			m_GameObject.SendMessage(methodName);
		}

		public void SendMessage(string methodName, object value)
		{
			m_GameObject.SendMessage(methodName, value);
		}

		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			m_GameObject.SendMessage(methodName, value, options);
		}

		public void SendMessage(string methodName, SendMessageOptions options)
		{
			m_GameObject.SendMessage(methodName, options);
		}

		public void BroadcastMessage(string methodName)
		{
			m_GameObject.BroadcastMessage(methodName);
		}

		public void BroadcastMessage(string methodName, object parameter)
		{
			m_GameObject.BroadcastMessage(methodName, parameter);
		}

		public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options)
		{
			m_GameObject.BroadcastMessage(methodName, parameter, options);
		}

		public void BroadcastMessage(string methodName, SendMessageOptions options)
		{
			m_GameObject.BroadcastMessage(methodName, options);
		}
	}
}
