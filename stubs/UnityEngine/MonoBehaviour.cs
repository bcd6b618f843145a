// Stand-in for the Unity engine (UnityEngine): MonoBehaviour, the base of the game's scripts, and the lookup of message methods by name.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// The base of the game's scripts. The engine calls its messages (Awake, OnEnable, Start,
	/// Update, ...) by name, at any accessibility.
	/// </summary>
	public class MonoBehaviour : Behaviour
	{
		/// <summary>Awake has been sent.</summary>
		internal bool awakeCalled { get; set; }

		/// <summary>OnEnable has been sent and OnDisable not since: enabled on an active object.</summary>
		internal bool enabledState { get; set; }

		/// <summary>Start has been sent.</summary>
		internal bool started { get; set; }

		/// <summary>
		/// Brings the messages up to date with the object's state: Awake when the object is first
		/// active, then OnEnable or OnDisable when "enabled on an active object" changed. Coroutines
		/// stop when the object is inactive.
		/// </summary>
		internal void UpdateState()
		{
			var go = gameObject;
			if (destroyed || (object)go == null || go.destroyed)
				return;
			bool active = go.activeInHierarchy;
			if (active && !awakeCalled)
			{
				awakeCalled = true;
				Messages.Send(this, "Awake");
				if (destroyed)
					return;
				active = go.activeInHierarchy;
			}
			bool run = active && enabled;
			if (run && !enabledState)
			{
				enabledState = true;
				Messages.Send(this, "OnEnable");
			}
			else if (!run && enabledState)
			{
				enabledState = false;
				Messages.Send(this, "OnDisable");
			}
			if (!active)
				EngineLoop.StopCoroutines(this);
		}

		/// <summary>Runs the routine up to its first yield now, then once per frame as its yields ask.</summary>
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (routine == null)
			{
				Debug.LogError("StartCoroutine: the routine is null.");
				return null;
			}
			if (!gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
				return null;
			}
			return EngineLoop.StartCoroutine(this, routine);
		}

		/// <summary>Stops every coroutine this script runs.</summary>
		public void StopAllCoroutines()
		{
			EngineLoop.StopCoroutines(this);
		}

		/// <summary>Calls the method (no parameters, any accessibility) after time seconds of game time.</summary>
		public void Invoke(string methodName, float time)
		{
			EngineLoop.AddInvoke(this, methodName, time);
		}

		public static void print(object message)
		{
			Debug.Log(message);
		}
	}

	/// <summary>Finds message methods by name in a script class and its base classes, and calls them.</summary>
	internal static class Messages
	{
		static readonly Dictionary<Type, Dictionary<string, MethodInfo[]>> s_Cache = new Dictionary<Type, Dictionary<string, MethodInfo[]>>();

		/// <summary>The instance methods of that name, most derived declaration first (engine classes excluded).</summary>
		internal static MethodInfo[] Lookup(Type type, string name)
		{
			Dictionary<string, MethodInfo[]> byName;
			if (!s_Cache.TryGetValue(type, out byName))
			{
				byName = new Dictionary<string, MethodInfo[]>();
				s_Cache[type] = byName;
			}
			MethodInfo[] methods;
			if (!byName.TryGetValue(name, out methods))
			{
				var found = new List<MethodInfo>();
				for (var t = type; t != null && t.Assembly != typeof(Object).Assembly && t != typeof(object); t = t.BaseType)
				{
					foreach (var method in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						if (method.Name == name && !method.IsGenericMethodDefinition)
							found.Add(method);
					}
				}
				methods = found.ToArray();
				byName[name] = methods;
			}
			return methods;
		}

		internal static MethodInfo Find(Type type, string name, int parameterCount)
		{
			foreach (var method in Lookup(type, name))
			{
				if (method.GetParameters().Length == parameterCount)
					return method;
			}
			return null;
		}

		/// <summary>Sends a message without arguments (Awake, Start, Update, ...), if the class has it.</summary>
		internal static void Send(Object target, string name)
		{
			var method = Find(target.GetType(), name, 0);
			if (method != null)
				Invoke(target, method, null);
		}

		/// <summary>
		/// SendMessage to one script: the most derived method of that name taking no argument or
		/// one the value fits. Returns whether there was a receiver.
		/// </summary>
		internal static bool SendWithValue(MonoBehaviour target, string name, object value)
		{
			foreach (var method in Lookup(target.GetType(), name))
			{
				var parameters = method.GetParameters();
				if (parameters.Length == 0)
				{
					Invoke(target, method, null);
					return true;
				}
				if (parameters.Length == 1)
				{
					var parameterType = parameters[0].ParameterType;
					if (value == null)
					{
						Invoke(target, method, new[] { parameterType.IsValueType ? Activator.CreateInstance(parameterType) : null });
						return true;
					}
					if (parameterType.IsInstanceOfType(value))
					{
						Invoke(target, method, new[] { value });
						return true;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Calls the method; an exception is logged and swallowed, as the engine does. A method
		/// returning IEnumerator (such as a coroutine Start) is started as a coroutine.
		/// </summary>
		internal static void Invoke(Object target, MethodInfo method, object[] args)
		{
			try
			{
				var result = method.Invoke(target, args);
				var routine = result as IEnumerator;
				var behaviour = target as MonoBehaviour;
				if (routine != null && (object)behaviour != null)
					behaviour.StartCoroutine(routine);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException ?? e);
			}
		}
	}
}
