using UnityEngine;

/// <summary>
/// Copies the target's world position, world rotation and local scale onto the controlled object,
/// and registers extra objects as transform dependencies.
/// </summary>
public class TakeTransformBehaviour : RTBehaviour {
	
	public Transform target;
	
	public GameObject[] additionalDependencies;
	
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
		DependsOnTransform(t);
		
		// These objects are only registered through RTComponent.DependsOnTransform; none of their
		// values is read here.
		foreach(GameObject go in additionalDependencies)
			RTComponent.DependsOnTransform(go);
		
		controlledObject.transform.position = t.position;
		controlledObject.transform.rotation = t.rotation;
		controlledObject.transform.localScale = t.localScale;
	}
}
