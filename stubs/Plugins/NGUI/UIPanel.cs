// Stand-in for the NGUI package (UI widgets): a UIPanel groups the widgets below it; with no
// renderer there is nothing for Refresh to rebuild.
using UnityEngine;

/// <summary>
/// Collects the widgets below it into draw calls.
/// </summary>
public class UIPanel : MonoBehaviour
{
	/// <summary>
	/// Rebuilds the panel's draw calls from its widgets. Nothing is drawn here, so nothing is rebuilt.
	/// </summary>
	public void Refresh()
	{
	}
}
