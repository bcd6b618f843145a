/*
 * Places the controlled object at the target's screen position as seen by the 3D camera, which
 * falls back to Camera.main.
 */
using UnityEngine;

public class WorldToScreenBehaviour : RTBehaviour {
	
	public GameObject target;
	
	public Camera camera3d;
	
	public Camera camera2d;
	
	public override void Behave(GameObject controlledObject){		
		base.Behave(controlledObject);
		
		DependsOnParentTransform(controlledObject);
		
		Camera cam2d = Ref.get(camera2d);
		Camera cam3d = Ref.get(camera3d);
		if(!cam3d) cam3d = Camera.main;
		if(!cam3d) return;
		DependsOn(cam2d);
		DependsOn(cam3d);
		
		Vector3 screenPos = cam3d.WorldToScreenPoint(target.transform.position);
		// A 2D camera maps the point back into its world and the result is flattened to z 0;
		// without one, the pixel coordinates themselves become the position.
		if(cam2d){
			controlledObject.transform.position = cam2d.ScreenToWorldPoint(screenPos);
			controlledObject.transform.position = new Vector3(controlledObject.transform.position.x, controlledObject.transform.position.y, 0f);
		} else {
			controlledObject.transform.position = screenPos;
		}
	}
}
