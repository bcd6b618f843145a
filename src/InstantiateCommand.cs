using UnityEngine;

/// <summary>
/// Command that spawns a copy of an object with Object.Instantiate and keeps no reference to the
/// instance it creates.
/// </summary>
public class InstantiateCommand : Command
{	
	public GameObject instantiateObject;

	public InstantiateCommand() 
	{
	}
	
	protected override void Execute (Context context)
	{
		base.Execute (context);
		
		// No position, rotation or parent arguments are passed, so the clone takes the source's
		// position and rotation and is not parented.
		Object.Instantiate(instantiateObject);
	}

	public override void NameGameobject()
	{
		base.NameGameobject();
		
		string val = string.Empty;	
		
		if (instantiateObject == null)
		{
			val = "Null";
		}
		else
		{
			val = instantiateObject.gameObject.name;
		}
		namingBase.fullName = namingBase.order + "_" + namingBase.prefix + "Destroy" + val + namingBase.uniqueEnding;
		gameObject.name = namingBase.fullName;
	}
}
