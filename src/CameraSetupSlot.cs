using UnityEngine;

/// <summary>
/// The settings of a camera slot that are not the camera's own, on the slot's template camera.
/// The cameras in renderCamsBefore and renderCamsAfter are rendered from the view of each camera
/// configured from this slot, before and after it, in array order.
/// </summary>
public class CameraSetupSlot : RTBase
{
	/// <summary>
	/// The cameras of this slot configure themselves again each time before they render.
	/// </summary>
	public bool configureEveryFrame;
	public DepthTextureMode depthTextureMode = DepthTextureMode.None;

	/// <summary>
	/// The water renders its reflection for the cameras of this slot.
	/// </summary>
	public bool reflections;

	public Camera[] renderCamsBefore = new Camera[0];
	public Camera[] renderCamsAfter = new Camera[0];

	public void RenderCamsBefore(Camera cam)
	{
		RenderCams(renderCamsBefore, cam);
	}

	public void RenderCamsAfter(Camera cam)
	{
		RenderCams(renderCamsAfter, cam);
	}

	/// <summary>
	/// Each camera is put at the given camera's position and rotation, then rendered.
	/// </summary>
	static void RenderCams(Camera[] cams, Camera cam)
	{
		foreach (Camera extra in cams)
		{
			if (!extra)
				continue;
			extra.transform.position = cam.transform.position;
			extra.transform.rotation = cam.transform.rotation;
			extra.Render();
		}
	}
}
