/*
 * Copies settings from a named slot of the CameraSetup singleton onto this camera, retrying in
 * Update until configured. Around each render it lets the slot render its cameras before and after
 * this one. configured is set when a slot is applied, or when CameraSetup exists but has no entry
 * for cameraSlotName. Without a CameraSetup it stays false and keeps retrying.
 */
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class RTCamera : RTBase
{
	public CameraSetupSlot slot;
	private bool configured;
	public string cameraSlotName = "Main";

	public void Configure(bool currentlyRendering = false)
	{
		if (CameraSetup.Instance && CameraSetup.Instance.cameraSlots.ContainsKey(cameraSlotName))
		{
			var newSlot = CameraSetup.Instance.cameraSlots[cameraSlotName];
			if (camera && newSlot)
			{
				slot = newSlot.GetComponent<CameraSetupSlot>();
				// Depth is kept while rendering, since OnPreRender calls this with true.
				if (!currentlyRendering)
					camera.depth = newSlot.depth;
				camera.near = newSlot.near;
				camera.far = newSlot.far;
				camera.rect = newSlot.rect;
				camera.clearFlags = newSlot.clearFlags;
				camera.backgroundColor = newSlot.backgroundColor;
				camera.cullingMask = newSlot.cullingMask;
				camera.targetTexture = newSlot.targetTexture;
				camera.depthTextureMode = slot.depthTextureMode;
				configured = true;
			}
		}
		if (CameraSetup.Instance && !CameraSetup.Instance.cameraSlots.ContainsKey(cameraSlotName))
		{
			configured = true;
		}

	}

	private void Update()
	{
		if (!configured)
			Configure();
	}

	private void OnEnable()
	{
		Configure();
	}

	public void OnPreRender()
	{
		if (slot)
		{
			// Slots that ask for it are re-applied before every render of this camera.
			if (slot.configureEveryFrame)
				Configure(true);
			slot.RenderCamsBefore(camera);
		}
	}

	public void OnPostRender()
	{
		if (slot)
			slot.RenderCamsAfter(camera);
	}
}
