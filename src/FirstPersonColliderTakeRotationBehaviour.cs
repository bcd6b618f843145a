/*
 * Each fixed physics step moves this object to the target's height with X and Z at zero and copies
 * the target's rotation.
 */
using UnityEngine;

public class FirstPersonColliderTakeRotationBehaviour : RTBehaviour 
{
	public Transform target ;

	public FirstPersonColliderTakeRotationBehaviour ()
	{
	}


	protected override  void  Init ()
	{
		base.Init();
		
		// The parent-transform dependency is set only when this object controls itself.
		if (GetControlledObject() == gameObject)
		{
			dependsOnParentTransform = true ;
		}
	}

	void  FixedUpdate ()
	{
		transform.position = new Vector3(0,target.position.y,0);
		transform.rotation = target.rotation;
	} 

	public override  void  Behave ( GameObject controlledObject  )
	{
		base.Behave(controlledObject);
	}

	
}
