using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds the scene's camera slots: each camera on a direct child is the template of a slot named
/// after its object. RTCamera takes its settings from the slot named by its cameraSlotName.
/// Instance points at the most recently awakened setup.
/// </summary>
public class CameraSetup : RTBase
{
	public static CameraSetup Instance;

	/// <summary>
	/// The slot cameras by name, filled in Awake from the children, inactive ones included.
	/// </summary>
	public Dictionary<string, Camera> cameraSlots = new Dictionary<string, Camera>();

	void Awake()
	{
		Instance = this;
		for (int i = 0; i < transform.childCount; i++)
		{
			Camera slotCamera = transform.GetChild(i).GetComponent<Camera>();
			if (slotCamera)
				cameraSlots[slotCamera.gameObject.name] = slotCamera;
		}
	}
}
