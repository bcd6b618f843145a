/*
 * Scrolls the main texture offset of the controlled object's renderer by direction times speed per
 * second.
 */
using UnityEngine;

public class TextureOffsetMover : RTBehaviour {
	
	public Vector2 moveDirection = new Vector2(1f, 0f);
	public bool normalizeDirection = true;
	public float moveSpeed = 1f;
	
	public bool updateSharedMaterial;
	
	public override void Behave (GameObject controlledObject)
	{
		base.Behave (controlledObject);
		
		// For example, (3,4) normalizes to (0.6,0.8); at speed 2 over 0.5 s, the offset moves by
		// (0.6,0.8).
		Vector2 dir = normalizeDirection ? moveDirection.normalized : moveDirection;		
		// The shared material changes the offset for every renderer that uses it, while material
		// gives this renderer its own instance.
		if(updateSharedMaterial) {
			if(controlledObject.renderer && controlledObject.renderer.sharedMaterial)
				controlledObject.renderer.sharedMaterial.mainTextureOffset += dir * moveSpeed * Time.deltaTime;
		} else {
			if(controlledObject.renderer && controlledObject.renderer.material)
				controlledObject.renderer.material.mainTextureOffset += dir * moveSpeed * Time.deltaTime;
		}
	}
}
