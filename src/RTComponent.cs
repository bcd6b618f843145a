/*
 * Builds a dependency-ordered lifecycle on top of Unity callbacks. Start, OnEnable, LateUpdate,
 * OnDisable and OnDestroy forward to DoInit, DoEnable, DoAct, DoDisable and DoDestroy. Each is
 * guarded: init and destroy run once, enable once per enable cycle, act once per frame. Each
 * pushes its phase on the static callStack while its hook runs. The DependsOn family reads that
 * phase and drives other components through it first, so a parent or another object can be made to
 * init or act before the caller continues. gameObjectComponents caches RTComponent arrays per
 * GameObject; ComponentsChanged refreshes them. A deferred disable (ShouldDisable,
 * UpdateDisabling, SafeDisable) deactivates an object only when every component in its hierarchy
 * allows it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class RTComponent : RTBase
{
	public enum CallState
	{
		None,
		Init,
		Enable,
		Act,
		Disable,
		Destroy,
		EditorExecute,
		Unknown
	}

	[System.Serializable]
	public class CallStackItem
	{
		public RTComponent component;
		public CallState callState;

		public CallStackItem(RTComponent component, CallState callState)
		{
			this.component = component;
			this.callState = callState;
		}
	}

	/// <summary>
	/// The top entry's phase is what DependsOn forwards; an empty stack reads Unknown, which
	/// DependsOnComponent ignores.
	/// </summary>
	public static Stack<CallStackItem> callStack = new Stack<CallStackItem>();
	/// <summary>
	/// Filled lazily per GameObject and not rebuilt until ComponentsChanged is called or a
	/// component there is destroyed.
	/// </summary>
	private static Dictionary<GameObject, RTComponent[]> gameObjectComponents = new Dictionary<GameObject, RTComponent[]>();
	private List<RTComponent> dependencies = new List<RTComponent>();
	public bool dependsOnParentTransform = false;

	[NonSerialized]
	public bool initialized;
	private bool isEnabled = false;
	/// <summary>
	/// -1 never matches a frame count, so the first DoAct always runs.
	/// </summary>
	private int lastActFrame = -1;
	/// <summary>
	/// Null forces DoAct to rebuild the ancestor list; ParentChanged and ComponentsChanged reset
	/// it.
	/// </summary>
	private RTComponent[] ancesterComponents = null;
	private Transform ancesterComponentsForParent = null;
	private bool destroyed = false;

	[NonSerialized]
	public bool shouldDisable;

	[NonSerialized]
	public bool shouldDisableRecursive;

	protected virtual void Init()
	{

	}

	protected virtual void Enable()
	{

	}

	protected virtual bool ActingAllowed()
	{
		return true;
	}

	protected virtual void Act()
	{

	}

	protected virtual bool DisableAllowed()
	{
		return true;
	}

	protected virtual void WillDisable()
	{

	}

	protected virtual void Disable()
	{

	}

	protected virtual void CleanUp()
	{

	}

	protected virtual void Destroy()
	{

	}

	public static void ParentChanged(GameObject go)
	{
		var comps = go.GetComponents<RTComponent>();
		foreach (var comp in comps)
			comp.ancesterComponents = null;

		// The true argument includes inactive descendants, so their cached lists are cleared too.
		var childComps = go.GetComponentsInChildren<RTComponent>(true);
		foreach (var childComp in childComps)
			childComp.ancesterComponents = null;
	}

	public static void ComponentsChanged(GameObject go)
	{
		gameObjectComponents[go] = go.GetComponents<RTComponent>();

		var comps = go.GetComponents<RTComponent>();
		foreach (var comp in comps)
			comp.ancesterComponents = null;

		var childComps = go.GetComponentsInChildren<RTComponent>(true);
		foreach (var childComp in childComps)
			childComp.ancesterComponents = null;
	}

	public static CallState getCurrentCallState()
	{
		if (callStack.Count == 0)
			return CallState.Unknown;
		return callStack.Peek().callState;
	}

	public void DependsOnParentTransform(GameObject obj)
	{
		if (obj && obj.transform.parent)
			DependsOnTransform(obj.transform.parent.gameObject);
	}

	public static void DependsOnTransform(GameObject obj)
	{
		DependsOn(obj, getCurrentCallState(), true);
	}

	public static void DependsOn(GameObject obj)
	{
		DependsOn(obj, getCurrentCallState());
	}

	public static void DependsOn(GameObject obj, bool dependsOnAncestors)
	{
		DependsOn(obj, getCurrentCallState() ,dependsOnAncestors);
	}

	public static void DependsOn(GameObject obj, CallState callstate, bool dependsOnAncestors = false)
	{
		if (obj == null)
			return;
		RTComponent[] comps;
		if (!gameObjectComponents.TryGetValue(obj, out comps))
		{
			comps = obj.GetComponents<RTComponent>();
			gameObjectComponents[obj] = comps;
		}
		// The recursive call does not forward dependsOnAncestors, so a GameObject with no
		// RTComponent passes the phase up only one level.
		if (dependsOnAncestors && comps.Length == 0 && obj.transform && obj.transform.parent)
			DependsOn(obj.transform.parent.gameObject, callstate);
		for (int i = 0; i < comps.Length; i++)
		{
			comps[i].DependsOnComponent(callstate, dependsOnAncestors);
		}
	}

	private void addDependencies(Transform trans)
	{
		if (!trans)
			return;
		var obj = trans.gameObject;
		RTComponent[] comps;
		if (!gameObjectComponents.TryGetValue(obj, out comps))
		{
			comps = obj.GetComponents<RTComponent>();
			gameObjectComponents[obj] = comps;
		}
		// Skips upward past GameObjects that have no RTComponent and adds the components of the
		// first one found.
		if (comps.Length == 0)
			addDependencies(trans.parent);
		for (int i = 0; i < comps.Length; i++)
		{
			dependencies.Add(comps[i]);
		}
	}

	public void rebuildDependencyList()
	{
		dependencies.Clear();
		addDependencies(transform.parent);
	}

	public void DoInit()
	{
		if (initialized)
			return;
		// Set before Init runs, so a dependency cycle that reaches this component again returns
		// instead of recursing.
		initialized = true;

		callStack.Push(new CallStackItem(this, CallState.Init));
		// Parent components are initialized before this one's Init.
		if (transform.parent)
			DependsOn(transform.parent.gameObject, CallState.Init);
		Init();
		callStack.Pop();
	}

	public void DoEnable()
	{
		if (isEnabled)
			return;
		isEnabled = true;

		callStack.Push(new CallStackItem(this, CallState.Enable));

		// Guarantees Init precedes Enable; isEnabled is set even when the hook is skipped for an
		// inactive object or disabled component.
		DoInit();

		if (gameObject.active && enabled)
			Enable();

		callStack.Pop();
	}

	public void DoAct(bool dependsOnAncestors = false)
	{
		// Tests false once the component is destroyed.
		if (!this)
			return;
		if (!enabled)
			return;

		if (lastActFrame == Time.frameCount)
			return;
		lastActFrame = Time.frameCount;

		callStack.Push(new CallStackItem(this, CallState.Act));
		if (ancesterComponents == null)
		{
			ancesterComponentsForParent = transform.parent;
			var components = new List<RTComponent>();
			if (dependsOnParentTransform)
			{
				Transform cur = transform.parent;
				while (cur)
				{
					// Inserting each level at the front orders the list from the root down; for
					// Root→Mid→this it holds Root's components then Mid's, so Root acts first.
					components.InsertRange(0, cur.GetComponents<RTComponent>());
					cur = cur.parent;
				}
			}
			ancesterComponents = components.ToArray();
		}
		foreach (var comp in ancesterComponents)
		{
			if (comp)
				comp.DoAct();
		}
		// With Act on the stack, the parent's components act before this one.
		if (!dependsOnParentTransform && dependsOnAncestors && transform.parent)
			DependsOn(transform.parent.gameObject, dependsOnAncestors);
		DoInit();
		// A pending disable is processed before Act, so Act is skipped when it deactivates the
		// object.
		UpdateDisabling();
		if (gameObject.active && ActingAllowed())
			Act();
		callStack.Pop();
	}

	public void DoDisable()
	{
		if (!isEnabled)
			return;
		isEnabled = false;

		callStack.Push(new CallStackItem(this, CallState.Disable));
		Disable();
		callStack.Pop();
	}

	public void DoDestroy()
	{
		if (destroyed)
			return;
		destroyed = true;

		callStack.Push(new CallStackItem(this, CallState.Destroy));
		Destroy();
		callStack.Pop();
	}

	private void Awake()
	{
	}

	private void Start()
	{
		DoInit();
	}

	protected void OnEnable()
	{
		DoEnable();
	}

	private void LateUpdate()
	{
		DoAct();
	}

	private void OnDisable()
	{
		DoDisable();
	}

	private void OnDestroy()
	{
		CleanUp();
		// DoDestroy runs after CleanUp; the cache entry is then dropped for the whole GameObject.
		DoDestroy();
		if (gameObjectComponents.ContainsKey(gameObject))
			gameObjectComponents.Remove(gameObject);
	}

	public void DependsOnTransform()
	{
		DependsOn(true);
	}

	public void DependsOn(bool dependsOnAncestors = false)
	{
		var state = getCurrentCallState();
		// Drives the components on this GameObject and on its active descendants through the
		// current phase.
		var comps = GetComponentsInChildren<RTComponent>();
		for (int i = 0; i < comps.Length; i++)
		{
			comps[i].DependsOnComponent(state, dependsOnAncestors);
		}
	}

	public void DependsOnComponent(CallState callState, bool dependsOnAncestors = false)
	{
		switch (callState)
		{
			case CallState.Init:
				DoInit();
				break;
			case CallState.Enable:
				DoEnable();
				break;
			case CallState.Act:
				DoAct(dependsOnAncestors);
				break;
			case CallState.Disable:
				DoDisable();
				break;
			case CallState.Destroy:
				DoDestroy();
				break;
		}
	}

	public void DependsOnParentTransform(Component comp)
	{
		if (comp && comp.transform.parent)
			DependsOn(comp.transform.parent.gameObject, true);
	}

	public void DependsOnTransform(Component comp)
	{
		if (comp)
			DependsOn(comp.gameObject, true);
	}

	public void DependsOn(Component comp)
	{
		if (comp)
			DependsOn(comp.gameObject);
	}

	public void EnsureInitialized(GameObject obj)
	{
		if (obj == null)
			return;
		var comps = obj.GetComponentsInChildren<RTComponent>();
		for (int i = 0; i < comps.Length; i++)
		{
			comps[i].DoInit();
		}
	}

	public void EnsureInitialized(RTComponent comp)
	{
		if (comp)
			comp.DoInit();
	}

	public void EnsureInitialized()
	{
		DoInit();
	}

	/// <summary>
	/// Clears both statics; all call-stack entries and cached arrays are lost.
	/// </summary>
	public static void CleanUpStatics()
	{
		callStack.Clear();
		gameObjectComponents.Clear();
	}

	private static bool DisableAllowedByAllComponents(Transform transform)
	{
		foreach (var comp in transform.GetComponents<RTComponent>())
		{
			if (!comp.DisableAllowed())
				return false;
		}
		return true;
	}

	private static bool AllowDisableHierarchy(Transform parent)
	{
		if (!DisableAllowedByAllComponents(parent))
		{
			return false;
		}
		// Stops at the first child subtree that refuses; that child's components are marked to
		// disable later, and the remaining siblings are not checked.
		for (int i = 0; i < parent.childCount; i++)
		{
			var child = parent.GetChild(i);
			if (!AllowDisableHierarchy(child))
			{
				foreach (var comp in child.GetComponents<RTComponent>())
				{
					comp.ShouldDisable();
				}
				return false;
			}

		}
		return true;
	}

	public void UpdateDisabling()
	{
		if (!shouldDisable)
			return;
		if (!AllowDisableHierarchy(transform))
			return;
		// After this object is deactivated, the parent's components retry any disable they have
		// pending.
		SafeDisable(shouldDisableRecursive);
		if (transform.parent)
		{
			var comps = transform.parent.GetComponents<RTComponent>();
			foreach (var comp in comps)
			{
				comp.UpdateDisabling();
			}
		}
	}

	private void resetDisableFlags(bool recursive = true)
	{
		log("reset");
		foreach (var comp in gameObject.GetComponents<RTComponent>())
		{
			comp.shouldDisable = false;
			comp.shouldDisableRecursive = false;
		}
		if (recursive)
		{
			// Without the true argument, GetComponentsInChildren skips inactive descendants, so
			// their flags stay set.
			var comps = gameObject.GetComponentsInChildren<RTComponent>();
			foreach (var comp in comps)
			{
				comp.shouldDisable = false;
				comp.shouldDisableRecursive = false;
			}
		}
	}

	public void SafeEnable(bool recursive = true)
	{
		resetDisableFlags(recursive);
		if (recursive)
			gameObject.SetActiveRecursively(true);
		else
			gameObject.active = true;
	}

	public void SafeDisable(bool recursive = true)
	{
		resetDisableFlags(recursive);
		if (recursive)
			gameObject.SetActiveRecursively(false);
		else
		{
			gameObject.active = false;
			// If OnDisable already ran DoDisable, this call returns at once through the isEnabled
			// guard.
			DoDisable();
		}
	}

	public void ShouldDisable(bool recursive = true)
	{
		// A repeated request only retries; WillDisable runs once, and the recursive flag from the
		// first request is kept.
		if (shouldDisable)
		{
			UpdateDisabling();
			return;
		}
		shouldDisable = true;
		shouldDisableRecursive = recursive;
		WillDisable();
		UpdateDisabling();
	}
}
