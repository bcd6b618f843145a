using UnityEngine;

/// <summary>
/// On each behave, copies the target's world position onto the controlled object, doing nothing
/// when the target does not resolve.
/// </summary>
public class TakePositionBehaviour : RTBehaviour {
	
	public Transform target;
	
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
		if(!t) return;
		DependsOn(t);
		
		controlledObject.transform.position = t.position;
	}
}
