using UnityEngine;

/// <summary>
/// Copies the target's pose as seen from sourceParentTransform onto the controlled object as seen
/// from targetParentTransform. Nothing changes unless all three transforms are set.
/// </summary>
public class TakeLocalTransformBehaviour : RTBehaviour {
	
	public Transform target;
	
	public Transform sourceParentTransform;
	public Transform targetParentTransform;
	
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
		if(!t || !sourceParentTransform || !targetParentTransform) return;
		DependsOnTransform(t);
		DependsOnTransform(sourceParentTransform);
		DependsOnTransform(targetParentTransform);
		
		// For example, with all parents unrotated and unscaled, a source parent at (10,0,0) and
		// target at (12,0,0) give (2,0,0); a target parent at (0,5,0) then gives (2,5,0).
		Vector3 position = sourceParentTransform.InverseTransformPoint(t.position);
		Quaternion rotation = Quaternion.Inverse(sourceParentTransform.rotation) * t.rotation;
		
		controlledObject.transform.rotation = targetParentTransform.rotation * rotation;
		controlledObject.transform.position = targetParentTransform.TransformPoint(position);
	}
}
