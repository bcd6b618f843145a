using UnityEngine;

/// <summary>
/// Command that points a FixedGameObjectRef at a target GameObject, or at the command's own
/// GameObject when no target is set, and then tells the reference to update.
/// </summary>
public class SetFixedReferenceCommand : Command
{			
	public FixedGameObjectRef referenceToSet;
	public GameObject target;
	
	public SetFixedReferenceCommand() 
	{
	}
	
	protected override void Execute(Context context)
	{
		base.Execute(context);
		
		GameObject referenced = target ? target : gameObject;

		// The chosen object is passed through RTBase.getGameObject before it is stored.
		referenced = RTBase.getGameObject(referenced);
		
		if (referenceToSet)
		{
			referenceToSet.obj = referenced ;
			referenceToSet.updateReferencedGameObject();
		}
	}
	
	public override void NameGameobject()
	{
		base.NameGameobject();
		
		string val = string.Empty;	
		
		if (target == null)
		{
			val = "Null";
		}
		else
		{
			val = target.gameObject.name;
		}
		namingBase.fullName = namingBase.order + "_" + namingBase.prefix + "SetFixedRefernceWith" + val + namingBase.uniqueEnding;
		gameObject.name = namingBase.fullName;
	}
}
