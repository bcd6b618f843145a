// Stand-in for the Unity engine (UnityEngine): EngineLoop (stand-in only), the loop that runs frames, coroutines, Invoke, deferred destroys and level loads.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Does the engine's part: runs frames of the scripts. Not part of Unity's API.
	/// A frame: Time advances by fixedDeltaTime × timeScale; input is latched; Start for the
	/// scripts not yet started; if time runs: FixedUpdate, coroutines waiting for
	/// WaitForFixedUpdate, the rigidbody step; Update; coroutines; Invoke; LateUpdate; OnGUI;
	/// coroutines waiting for WaitForEndOfFrame; deferred destroys; a requested level load.
	/// </summary>
	public static class EngineLoop
	{
		enum Phase
		{
			Fixed,
			Update,
			EndOfFrame
		}

		class PendingInvoke
		{
			public MonoBehaviour target;
			public string methodName;
			public float time;
		}

		class PendingDestroy
		{
			public Object target;
			public float time;
		}

		class LevelLoad
		{
			public string name;
			public int index;
			public AsyncOperation operation;
			public int frame;
		}

		/// <summary>Slack when comparing game times, so that waits of whole frames end on the expected frame despite float sums.</summary>
		const float TimeTolerance = 1e-4f;

		static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
		static readonly List<PendingInvoke> s_Invokes = new List<PendingInvoke>();
		static readonly List<PendingDestroy> s_Destroys = new List<PendingDestroy>();
		static readonly List<KeyValuePair<string, Action>> s_Levels = new List<KeyValuePair<string, Action>>();
		static LevelLoad s_PendingLoad;
		static bool s_Loading;
		static bool s_InFrame;

		/// <summary>Set by Application.Quit; RunFrames stops.</summary>
		public static bool QuitRequested { get; internal set; }

		/// <summary>
		/// Registers a level for Application.LoadLevel(name): build creates its objects. Levels get
		/// indices in registration order, from 0; registering a name again replaces its builder.
		/// </summary>
		public static void RegisterLevel(string name, Action build)
		{
			for (int i = 0; i < s_Levels.Count; i++)
			{
				if (s_Levels[i].Key == name)
				{
					s_Levels[i] = new KeyValuePair<string, Action>(name, build);
					return;
				}
			}
			s_Levels.Add(new KeyValuePair<string, Action>(name, build));
		}

		/// <summary>Runs one frame.</summary>
		public static void RunFrame()
		{
			float dt = Time.fixedDeltaTime * Time.timeScale;
			Time.Advance(dt);
			s_InFrame = true;
			Input.Latch();
			GUILayout.Latch();

			RunStarts();
			if (dt > 0f)
			{
				SendToRunning("FixedUpdate");
				ResumeCoroutines(Phase.Fixed);
				Rigidbody.StepAll(dt);
			}
			SendToRunning("Update");
			ResumeCoroutines(Phase.Update);
			RunInvokes();
			SendToRunning("LateUpdate");
			SendToRunning("OnGUI");
			ResumeCoroutines(Phase.EndOfFrame);
			RunDestroys();
			if (s_PendingLoad != null && Time.frameCount >= s_PendingLoad.frame)
				LoadLevelNow();
			s_InFrame = false;
		}

		/// <summary>Runs count frames, stopping early once Application.Quit has been called.</summary>
		public static void RunFrames(int count)
		{
			for (int i = 0; i < count && !QuitRequested; i++)
				RunFrame();
		}

		/// <summary>Runs the frames that make up the seconds at the fixed step (timeScale not counted).</summary>
		public static void RunSeconds(float seconds)
		{
			RunFrames((int)Math.Ceiling(seconds / Time.fixedDeltaTime - TimeTolerance));
		}

		/// <summary>
		/// Starts afresh in the same program: destroys every live object at once (also the
		/// DontDestroyOnLoad ones), drops coroutines, invokes, pending destroys and loads and the
		/// input; Time, Application, Screen, QualitySettings and SystemInfo go back to their
		/// defaults. The registered levels and PlayerPrefs in memory are kept.
		/// </summary>
		public static void Reset()
		{
			for (int pass = 0; pass < 10 && GameObject.allLive.Count > 0; pass++)
			{
				foreach (var go in GameObject.allLive.ToArray())
				{
					if (!go.destroyed && (object)go.transform.parent == null)
						Object.DestroyNow(go);
				}
			}
			GameObject.allLive.Clear();
			s_Coroutines.Clear();
			s_Invokes.Clear();
			s_Destroys.Clear();
			s_PendingLoad = null;
			s_Loading = false;
			s_InFrame = false;
			QuitRequested = false;
			Time.ResetAll();
			Application.ResetState();
			Input.ResetState();
			GUILayout.ResetState();
			Screen.ResetState();
			QualitySettings.ResetState();
			SystemInfo.ResetState();
		}

		/// <summary>Reset, and PlayerPrefs are dropped from memory and read again from their file, as at a new start of the program.</summary>
		public static void Restart()
		{
			Reset();
			PlayerPrefs.Unload();
		}

		static List<MonoBehaviour> AllBehaviours()
		{
			var list = new List<MonoBehaviour>();
			foreach (var go in GameObject.allLive)
			{
				foreach (var component in go.componentList)
				{
					var behaviour = component as MonoBehaviour;
					if ((object)behaviour != null)
						list.Add(behaviour);
				}
			}
			return list;
		}

		static void RunStarts()
		{
			for (int pass = 0; pass < 100; pass++)
			{
				bool any = false;
				foreach (var behaviour in AllBehaviours())
				{
					if (behaviour.started || behaviour.destroyed || !behaviour.enabledState)
						continue;
					behaviour.started = true;
					any = true;
					Messages.Send(behaviour, "Start");
				}
				if (!any)
					return;
			}
		}

		static void SendToRunning(string message)
		{
			foreach (var behaviour in AllBehaviours())
			{
				if (behaviour.started && behaviour.enabledState && !behaviour.destroyed)
					Messages.Send(behaviour, message);
			}
		}

		/// <summary>Sends OnApplicationQuit to the scripts of active objects (Application.Quit).</summary>
		internal static void SendApplicationQuit()
		{
			foreach (var behaviour in AllBehaviours())
			{
				if (behaviour.awakeCalled && !behaviour.destroyed && behaviour.gameObject.activeInHierarchy)
					Messages.Send(behaviour, "OnApplicationQuit");
			}
		}

		internal static void ScheduleDestroy(Object target, float delay)
		{
			s_Destroys.Add(new PendingDestroy { target = target, time = Time.time + delay });
		}

		static void RunDestroys()
		{
			for (int pass = 0; pass < 10; pass++)
			{
				var due = s_Destroys.FindAll(d => d.time <= Time.time + TimeTolerance);
				if (due.Count == 0)
					return;
				s_Destroys.RemoveAll(due.Contains);
				foreach (var pending in due)
					Object.DestroyNow(pending.target);
			}
		}

		internal static void AddInvoke(MonoBehaviour target, string methodName, float delay)
		{
			s_Invokes.Add(new PendingInvoke { target = target, methodName = methodName, time = Time.time + delay });
		}

		static void RunInvokes()
		{
			foreach (var invoke in s_Invokes.ToArray())
			{
				if (invoke.time > Time.time + TimeTolerance)
					continue;
				s_Invokes.Remove(invoke);
				if (invoke.target.destroyed)
					continue;
				var method = Messages.Find(invoke.target.GetType(), invoke.methodName, 0);
				if (method == null)
				{
					Debug.LogError("Trying to Invoke method: " + invoke.target.GetType().Name + "." + invoke.methodName + " couldn't be called.");
					continue;
				}
				Messages.Invoke(invoke.target, method, null);
			}
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			var coroutine = new Coroutine(owner, routine);
			s_Coroutines.Add(coroutine);
			Step(coroutine);
			return coroutine;
		}

		/// <summary>Stops the coroutines of a script (its object became inactive).</summary>
		internal static void StopCoroutines(MonoBehaviour owner)
		{
			foreach (var coroutine in s_Coroutines.ToArray())
			{
				if (ReferenceEquals(coroutine.owner, owner))
					Finish(coroutine);
			}
		}

		/// <summary>Drops the coroutines and invokes of a destroyed script.</summary>
		internal static void Forget(MonoBehaviour owner)
		{
			StopCoroutines(owner);
			s_Invokes.RemoveAll(invoke => ReferenceEquals(invoke.target, owner));
		}

		static void Finish(Coroutine coroutine)
		{
			coroutine.finished = true;
			s_Coroutines.Remove(coroutine);
		}

		/// <summary>Runs the coroutine up to its next yield; a yielded IEnumerator runs nested in it.</summary>
		static void Step(Coroutine coroutine)
		{
			while (!coroutine.finished)
			{
				var routine = coroutine.routines.Peek();
				bool moved;
				try
				{
					moved = routine.MoveNext();
				}
				catch (Exception e)
				{
					Debug.LogException(e);
					Finish(coroutine);
					return;
				}
				if (!moved)
				{
					coroutine.routines.Pop();
					if (coroutine.routines.Count == 0)
					{
						Finish(coroutine);
						ResumeWaitingFor(coroutine);
					}
					continue;
				}
				var yielded = routine.Current;
				var nested = yielded as IEnumerator;
				if (nested != null)
				{
					coroutine.routines.Push(nested);
					continue;
				}
				coroutine.waitingFor = yielded;
				coroutine.yieldFrame = Time.frameCount;
				var seconds = yielded as WaitForSeconds;
				if (seconds != null)
					coroutine.resumeTime = Time.time + seconds.seconds;
				return;
			}
		}

		/// <summary>A coroutine that yielded another one goes on as soon as that one has run to its end.</summary>
		static void ResumeWaitingFor(Coroutine finished)
		{
			foreach (var coroutine in s_Coroutines.ToArray())
			{
				if (!coroutine.finished && ReferenceEquals(coroutine.waitingFor, finished) && !coroutine.owner.destroyed)
					Step(coroutine);
			}
		}

		static void ResumeCoroutines(Phase phase)
		{
			foreach (var coroutine in s_Coroutines.ToArray())
			{
				if (coroutine.finished)
					continue;
				if (coroutine.owner.destroyed)
				{
					Finish(coroutine);
					continue;
				}
				if (IsReady(coroutine, phase))
					Step(coroutine);
			}
		}

		static bool IsReady(Coroutine coroutine, Phase phase)
		{
			var waitingFor = coroutine.waitingFor;
			if (waitingFor is WaitForFixedUpdate)
				return phase == Phase.Fixed;
			if (waitingFor is WaitForEndOfFrame)
				return phase == Phase.EndOfFrame;
			if (phase != Phase.Update)
				return false;
			if (waitingFor is WaitForSeconds)
				return Time.frameCount > coroutine.yieldFrame && Time.time + TimeTolerance >= coroutine.resumeTime;
			var other = waitingFor as Coroutine;
			if (other != null)
				return other.finished;
			var operation = waitingFor as AsyncOperation;
			if (operation != null)
				return operation.isDone;
			return Time.frameCount > coroutine.yieldFrame;
		}

		/// <summary>The index of a registered level, or -1.</summary>
		internal static int LevelIndex(string name)
		{
			for (int i = 0; i < s_Levels.Count; i++)
			{
				if (s_Levels[i].Key == name)
					return i;
			}
			return -1;
		}

		internal static bool isLoadingLevel
		{
			get { return s_PendingLoad != null || s_Loading; }
		}

		/// <summary>
		/// Asks for a level load: at the end of this frame (between frames: of the next one), or one
		/// frame later for an asynchronous load.
		/// </summary>
		internal static void RequestLevel(string name, AsyncOperation operation)
		{
			int index = LevelIndex(name);
			if (index < 0)
				Debug.LogWarning("Level '" + name + "' is not registered (EngineLoop.RegisterLevel); it loads as an empty level.");
			s_PendingLoad = new LevelLoad { name = name, index = index, operation = operation, frame = Time.frameCount + (s_InFrame ? 0 : 1) + (operation != null ? 1 : 0) };
		}

		/// <summary>
		/// Destroys the root objects not kept by DontDestroyOnLoad, sets the loaded level, runs the
		/// level's builder, then sends OnLevelWasLoaded(index).
		/// </summary>
		static void LoadLevelNow()
		{
			var load = s_PendingLoad;
			s_PendingLoad = null;
			s_Loading = true;
			foreach (var go in GameObject.allLive.ToArray())
			{
				if (!go.destroyed && (object)go.transform.parent == null && !go.keepOnLoad)
					Object.DestroyNow(go);
			}
			Application.SetLoadedLevel(load.index, load.name);
			Time.LevelLoaded();
			if (load.index >= 0 && s_Levels[load.index].Value != null)
			{
				try
				{
					s_Levels[load.index].Value();
				}
				catch (Exception e)
				{
					Debug.LogException(e);
				}
			}
			s_Loading = false;
			if (load.operation != null)
			{
				load.operation.progress = 1f;
				load.operation.isDone = true;
			}
			foreach (var behaviour in AllBehaviours())
			{
				if (!behaviour.awakeCalled || behaviour.destroyed || !behaviour.gameObject.activeInHierarchy)
					continue;
				var method = Messages.Find(behaviour.GetType(), "OnLevelWasLoaded", 1);
				if (method != null)
					Messages.Invoke(behaviour, method, new object[] { load.index });
			}
		}
	}
}
