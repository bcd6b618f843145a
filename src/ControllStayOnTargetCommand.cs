using UnityEngine;

using uSequencer;

#if UNITY_EDITOR
using UnityEditor;
using uSource.EditorUtils;
#endif  // UNITY_EDITOR

public class ControllStayOnTargetCommand : Command
{
	public StayOnTargetController controller;
	public bool active = false;
	
	override protected void Execute(Context context)
	{
		base.Execute(context);
		
		if(active)
		    Ref.get<StayOnTargetController>(controller).StartMovement();
		else
			Ref.get<StayOnTargetController>(controller).StopMovement();
	}
}
