// Stand-in for the NGUI package (UI widgets): each frame a UICamera casts a ray from the mouse
// through its camera, keeps the object under the pointer and sends it the NGUI messages OnHover,
// OnPress, OnClick and OnTooltip (a copy of each to genericEventHandler).
using UnityEngine;

/// <summary>
/// Turns the mouse into UI events for the colliders its camera sees.
/// </summary>
public class UICamera : MonoBehaviour
{
	/// <summary>
	/// State of the mouse pointer.
	/// </summary>
	public class MouseOrTouch
	{
		/// <summary>
		/// Screen position at the last update.
		/// </summary>
		public Vector3 pos;

		/// <summary>
		/// Object under the pointer, or null.
		/// </summary>
		public GameObject current;

		/// <summary>
		/// Object that got the press of the held button, or null.
		/// </summary>
		public GameObject pressed;
	}

	/// <summary>
	/// Object that gets a copy of every message sent.
	/// </summary>
	public static GameObject genericEventHandler;

	/// <summary>
	/// Object under the pointer, as last found by a UI camera.
	/// </summary>
	public static GameObject hoveredObject;

	/// <summary>
	/// Layers whose colliders receive events.
	/// </summary>
	public LayerMask eventReceiverMask = -1;

	/// <summary>
	/// Seconds the pointer must rest before the hovered object is asked for its tooltip.
	/// </summary>
	public float tooltipDelay = 1f;

	/// <summary>
	/// When set, a mouse press neither hides the tooltip nor holds back a new one.
	/// </summary>
	public bool ignoreMousePressedForTooltip;

	MouseOrTouch mMouse = new MouseOrTouch();
	GameObject mHover;
	GameObject mTooltip;
	bool mTooltipPending;
	float mTooltipTime;

	/// <summary>
	/// The mouse pointer's state.
	/// </summary>
	public MouseOrTouch getCurrentMouse()
	{
		return mMouse;
	}

	void Update()
	{
		float time = Time.time;
		Vector3 pos = Input.mousePosition;
		bool moved = pos != mMouse.pos;
		mMouse.pos = pos;
		mMouse.current = Raycast(pos);

		// Any movement restarts the rest the tooltip waits for.
		if (moved)
		{
			mTooltipPending = true;
			mTooltipTime = time + tooltipDelay;
		}

		// While a button is held, the pressed object keeps the hover.
		if (mMouse.pressed == null && mHover != mMouse.current)
		{
			if (mTooltip != null)
				ShowTooltip(false);
			Notify(mHover, "OnHover", false);
			mHover = mMouse.current;
			Notify(mHover, "OnHover", true);
			mTooltipPending = true;
			mTooltipTime = time + tooltipDelay;
		}
		hoveredObject = mHover;

		if (Input.GetMouseButtonDown(0))
		{
			if (mTooltip != null && !ignoreMousePressedForTooltip)
				ShowTooltip(false);
			mMouse.pressed = mMouse.current;
			Notify(mMouse.pressed, "OnPress", true);
		}

		if (Input.GetMouseButtonUp(0))
		{
			GameObject pressed = mMouse.pressed;
			mMouse.pressed = null;
			if (pressed != null)
			{
				Notify(pressed, "OnPress", false);
				// A click needs the release over the object that got the press.
				if (pressed == mMouse.current)
					Notify(pressed, "OnClick", null);
			}
		}

		if (mTooltipPending && mTooltip == null && mHover != null && time >= mTooltipTime
			&& (mMouse.pressed == null || ignoreMousePressedForTooltip))
		{
			mTooltip = mHover;
			ShowTooltip(true);
		}
	}

	/// <summary>
	/// Sends OnTooltip(val) to the hovered object (a hide goes to the object that shows the tooltip).
	/// The tooltip comes back only after the pointer moves and rests again.
	/// </summary>
	public void ShowTooltip(bool val)
	{
		mTooltipPending = false;
		GameObject target = (!val && mTooltip != null) ? mTooltip : mHover;
		Notify(target, "OnTooltip", val);
		mTooltip = val ? target : null;
	}

	/// <summary>
	/// Object of the nearest collider under a screen point on a layer that both the camera draws and
	/// eventReceiverMask holds, or null.
	/// </summary>
	GameObject Raycast(Vector3 screenPos)
	{
		Camera cam = GetComponent<Camera>();
		if (cam == null)
			return null;
		Ray ray = cam.ScreenPointToRay(screenPos);
		RaycastHit hit;
		float dist = cam.farClipPlane - cam.nearClipPlane;
		int mask = cam.cullingMask & (int)eventReceiverMask;
		if (Physics.Raycast(ray.origin, ray.direction, out hit, dist, mask))
			return hit.collider.gameObject;
		return null;
	}

	/// <summary>
	/// Sends a message to an object, and a copy to the generic event handler.
	/// </summary>
	static void Notify(GameObject go, string funcName, object obj)
	{
		if (go == null)
			return;
		go.SendMessage(funcName, obj, SendMessageOptions.DontRequireReceiver);
		if (genericEventHandler != null && genericEventHandler != go)
			genericEventHandler.SendMessage(funcName, obj, SendMessageOptions.DontRequireReceiver);
	}
}
