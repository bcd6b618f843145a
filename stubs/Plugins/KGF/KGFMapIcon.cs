// Stand-in for the KGF (Kolmich Game Framework) map icon. Not a map renderer: a plain component that
// keeps the icon's visibility, arrow, blinking and tooltip text.
using UnityEngine;

/// <summary>
/// An object's icon on the KGF map (state only, nothing is drawn).
/// </summary>
public class KGFMapIcon : MonoBehaviour
{
	public bool visible = true;

	/// <summary>
	/// Whether an arrow at the map's edge points to the icon when it is off the map.
	/// </summary>
	public bool arrowUsage;

	public bool blinking;

	public string toolTipText = string.Empty;

	public void SetVisibility(bool value)
	{
		visible = value;
	}

	public void SetArrowUsage(bool value)
	{
		arrowUsage = value;
	}

	public void SetIsBlinking(bool value)
	{
		blinking = value;
	}

	public void SetToolTipText(string text)
	{
		toolTipText = text;
	}
}
