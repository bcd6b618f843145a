// Stand-in for the NGUI package (UI widgets): a UIScrollBar keeps its value, clamped to 0..1.
using UnityEngine;

/// <summary>
/// Scroll bar with a position from 0 to 1.
/// </summary>
public class UIScrollBar : MonoBehaviour
{
	[SerializeField]
	float mScroll = 0f;

	/// <summary>
	/// Position of the bar, clamped to 0..1.
	/// </summary>
	public float scrollValue
	{
		get { return mScroll; }
		set { mScroll = Mathf.Clamp01(value); }
	}
}
