// Stand-in for the NGUI package (UI widgets): a UIButton is enabled through its collider (the UI
// camera only finds enabled colliders) and greys out its widget while disabled.
using UnityEngine;

/// <summary>
/// Clickable button.
/// </summary>
public class UIButton : MonoBehaviour
{
	/// <summary>
	/// Object whose widget is tinted; the button's own object when not set.
	/// </summary>
	public GameObject tweenTarget;

	/// <summary>
	/// Colour of the widget while the button is disabled.
	/// </summary>
	public Color disabledColor = new Color(0.5f, 0.5f, 0.5f, 1f);

	bool mEnabled = true;
	bool mColorKept;
	Color mDefaultColor;

	/// <summary>
	/// Whether the button can be pressed: the enabled state of its collider, if it has one.
	/// </summary>
	public bool isEnabled
	{
		get
		{
			Collider col = GetComponent<Collider>();
			return col ? col.enabled : mEnabled;
		}
		set
		{
			mEnabled = value;
			Collider col = GetComponent<Collider>();
			if (col)
				col.enabled = value;

			GameObject target = tweenTarget ? tweenTarget : gameObject;
			UIWidget widget = target.GetComponentInChildren<UIWidget>();
			if (widget)
			{
				// The colour before the first change is the one an enabled button shows.
				if (!mColorKept)
				{
					mDefaultColor = widget.color;
					mColorKept = true;
				}
				widget.color = value ? mDefaultColor : disabledColor;
			}
		}
	}
}
