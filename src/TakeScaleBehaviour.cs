using UnityEngine;

/// <summary>
/// On each behave, copies the target's local scale onto the controlled object's local scale, doing
/// nothing when the target does not resolve.
/// </summary>
public class TakeScaleBehaviour : RTBehaviour {
	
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
		
		controlledObject.transform.localScale = t.localScale;
	}
}
