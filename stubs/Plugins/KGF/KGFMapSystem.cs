// Stand-in for the KGF (Kolmich Game Framework) map system. Not a map renderer: a plain component
// that keeps the map's state (target, camera on or off, fullscreen, static mode, zoom) for the
// project's commands and conditions to set and read.
using UnityEngine;

/// <summary>
/// Minimap and fullscreen map following a target (state only, nothing is drawn).
/// </summary>
public class KGFMapSystem : MonoBehaviour
{
	/// <summary>
	/// Settings of the minimap module.
	/// </summary>
	[System.Serializable]
	public class KGFDataMinimap
	{
		public KGFGlobalSettings itsGlobalSettings = new KGFGlobalSettings();
	}

	/// <summary>
	/// Global map settings.
	/// </summary>
	[System.Serializable]
	public class KGFGlobalSettings
	{
		/// <summary>
		/// True when the map keeps north up instead of turning with the target.
		/// </summary>
		public bool itsIsStatic;
	}

	public KGFDataMinimap itsDataModuleMinimap = new KGFDataMinimap();

	/// <summary>
	/// The object the map follows.
	/// </summary>
	public GameObject target;

	/// <summary>
	/// Whether the map camera renders.
	/// </summary>
	public bool cameraEnabled = true;

	/// <summary>
	/// Whether the map fills the screen.
	/// </summary>
	public bool fullscreen;

	/// <summary>
	/// Current zoom: the range the map shows; zooming in lowers it.
	/// </summary>
	public float zoom = 250f;

	/// <summary>
	/// Change of the zoom per ZoomIn or ZoomOut.
	/// </summary>
	public float zoomStep = 50f;

	public float zoomMin = 50f;
	public float zoomMax = 1000f;

	public void SetTarget(GameObject newTarget)
	{
		target = newTarget;
	}

	/// <summary>
	/// The target's transform, or null when there is no target.
	/// </summary>
	public Transform GetItsTargetTransform()
	{
		return target ? target.transform : null;
	}

	public void EnableCamera(bool enable)
	{
		cameraEnabled = enable;
	}

	public bool GetFullscreen()
	{
		return fullscreen;
	}

	public void SetFullscreen(bool value)
	{
		fullscreen = value;
	}

	public bool GetModeStatic()
	{
		return itsDataModuleMinimap.itsGlobalSettings.itsIsStatic;
	}

	public void SetModeStatic(bool value)
	{
		itsDataModuleMinimap.itsGlobalSettings.itsIsStatic = value;
	}

	/// <summary>
	/// Shows a smaller range, by one step, down to zoomMin.
	/// </summary>
	public void ZoomIn()
	{
		zoom = Mathf.Max(zoomMin, zoom - zoomStep);
	}

	/// <summary>
	/// Shows a larger range, by one step, up to zoomMax.
	/// </summary>
	public void ZoomOut()
	{
		zoom = Mathf.Min(zoomMax, zoom + zoomStep);
	}

	public float GetZoomCorrect()
	{
		return zoom;
	}
}
