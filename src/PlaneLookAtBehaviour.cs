/*
 * Aims the controlled object at the target's position projected onto a plane with normal up
 * through planeOrigin. Up is world up, or the plane transform's forward axis when set, and it also
 * serves as the look-up vector.
 */
using UnityEngine;

public class PlaneLookAtBehaviour : RTBehaviour {
	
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
		
		Vector3 planeOrigin = controlledObject.transform.position;
		if(pl){
			DependsOn(pl);
			up = pl.forward;
			planeOrigin = pl.position;
		}
		
		// The pole is applied last, so its direction from the object replaces the plane's axis as
		// normal while the plane's position stays the origin.
		if(po){
			DependsOn(po);
			up = po.position-controlledObject.transform.position;
		}
		
		Vector3 lookAtPoint = Math3d.ProjectPointOnPlane(up, planeOrigin, t.position);
		
		controlledObject.transform.LookAt(lookAtPoint, up);
	}
}
