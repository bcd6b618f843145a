/*
 * Same step as a command: resolves both transforms through Ref.get, places the controlled one at
 * the target's height on the vertical axis, and copies its rotation.
 */
using UnityEngine;

public class FirstPersonColliderTakeRotationCommand : Command
{
	
	public Transform controlledObject ;
	
	public Transform target ;

	protected override  void  Execute ( Context context  )
	{
		base.Execute(context);
		
		Transform cTarget = Ref.get<Transform>(target);
		Transform cControlledObject = Ref.get<Transform>(controlledObject);
		DependsOnParentTransform(cControlledObject);
		
		// Without a target, only the parent dependency is registered and the object stays
		// unchanged.
		if (!cTarget) 
		{
			return ;
		}
		
		DependsOnTransform(cTarget);
		
		cControlledObject.transform.position = new Vector3(0,cTarget.position.y,0);
		cControlledObject.transform.rotation = cTarget.rotation;
	}


}
