/*
 * Turns the controlled object to face the target. It uses the direction toward targetUp as the up
 * vector when that resolves, and world up otherwise.
 */
using UnityEngine;

public class LookAtBehaviour : RTBehaviour {
	
	public Transform target;
	
	public Transform targetUp;
	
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
		Transform tup = Ref.get(targetUp);
		// Without a resolved target, nothing is changed or registered.
		if(!t) return;
		DependsOn(t);
		DependsOn(tup);
		
		Vector3 up = Vector3.up;
		if(tup)
			up = tup.position-controlledObject.transform.position;
		
		controlledObject.transform.LookAt(t, up);
	}
}
