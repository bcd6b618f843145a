/*
 * Orients the controlled object along the target's forward axis flattened onto the plane whose
 * normal is up, keeping up as the look-up vector.
 */
using UnityEngine;

public class PlaneTakeRotationBehaviour : RTBehaviour {
	
	public Transform target;
	
	public Transform plane;
	
	public Transform pole;
	
	protected override void Init() {
		base.Init();
		
		if(GetControlledObject() == gameObject) {
			dependsOnParentTransform = true;
		}
	}
	
	public override void Behave(GameObject controlledObject){
		base.Behave(controlledObject);
		
		DependsOnParentTransform(controlledObject);
		
		Transform t = Ref.get(target);
		Transform pl = Ref.get(plane);
		Transform po = Ref.get(pole);
		if(!t) return;
		DependsOn(t);
		
		Vector3 up = Vector3.up;
		
		// Only the plane's axis is used, because a direction needs no plane origin.
		if(pl){
			DependsOn(pl);
			up = pl.forward;
		}
		
		if(po){
			DependsOn(po);
			up = po.position-controlledObject.transform.position;
		}
		
		Vector3 forward = t.transform.forward;
		
		// Projecting through the origin removes forward's part along up; for example, forward
		// (0,1,1) with up (0,1,0) gives (0,0,1).
		Vector3 toTake = Math3d.ProjectPointOnPlane(up, Vector3.zero, forward);
		
		controlledObject.transform.LookAt(controlledObject.transform.position+toTake, up);
	}
}
