/*
 * Command that destroys a target GameObject resolved through Ref.getObj, does nothing when that
 * resolves to nothing, and names itself after the target.
 */
using UnityEngine;

public class DestroyObjectCommand : Command
{	
	public GameObject objectToDestroy;

	public DestroyObjectCommand() 
	{
	}
	
	protected override void Execute (Context context)
	{
		base.Execute (context);
		
		GameObject obj = Ref.getObj(objectToDestroy);
		
		if (obj)
		{
			// Unity's Object.Destroy delays the actual removal until after the current frame's
			// update.
			Object.Destroy(obj);
		}
	}

	public override void NameGameobject()
	{
		base.NameGameobject();
		
		string val = string.Empty;	
		
		if (objectToDestroy == null)
		{
			val = "Null";
		}
		else
		{
			val = objectToDestroy.gameObject.name;
		}
		namingBase.fullName = namingBase.order + "_" + namingBase.prefix + "Destroy" + val + namingBase.uniqueEnding;
		gameObject.name = namingBase.fullName;
	}
}
