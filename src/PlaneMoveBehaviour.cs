/*
 * Moves the controlled object to the target's position projected onto a plane with normal up
 * through planeOrigin. The normal is world up, the plane's forward axis, or the direction to the
 * pole.
 */
using UnityEngine;

public class PlaneMoveBehaviour : RTBehaviour {
	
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
		
		if(po){
			DependsOn(po);
			up = po.position-controlledObject.transform.position;
		}
		
		// For example, with no plane and no pole, the object at (0,1,0) and the target at (3,5,2)
		// give the plane y=1, so the new position is (3,1,2).
		Vector3 newPos = Math3d.ProjectPointOnPlane(up, planeOrigin, t.position);
		
		controlledObject.transform.position = newPos;
	}
}
