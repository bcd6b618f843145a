// Stand-in for the Unity engine (UnityEngine): coroutines and the things a coroutine can wait for.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>Base of the values a coroutine yields to wait.</summary>
	public class YieldInstruction
	{
	}

	/// <summary>A running coroutine (returned by StartCoroutine); yielding it waits until it has finished.</summary>
	public sealed class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour owner;
		/// <summary>The routine and the nested routines it yielded, innermost on top.</summary>
		internal readonly Stack<IEnumerator> routines = new Stack<IEnumerator>();
		/// <summary>What the innermost routine yielded last.</summary>
		internal object waitingFor;
		internal int yieldFrame;
		internal float resumeTime;
		internal bool finished;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine)
		{
			this.owner = owner;
			routines.Push(routine);
		}
	}

	/// <summary>Waits the given seconds of game time (scaled by Time.timeScale).</summary>
	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;

		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
	}

	/// <summary>Waits until the end of the frame, after OnGUI.</summary>
	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}

	/// <summary>Waits until after the next FixedUpdate.</summary>
	public sealed class WaitForFixedUpdate : YieldInstruction
	{
	}

	/// <summary>A level load in progress (LoadLevelAsync); yielding it waits until it is done.</summary>
	public class AsyncOperation : YieldInstruction
	{
		public bool isDone { get; internal set; }

		public float progress { get; internal set; }
	}
}
