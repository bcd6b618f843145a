using UnityEngine;

/// <summary>
/// Command that sets a FixedGameObjectRef from a named context variable, and accepts either a
/// GameObject or any Component's GameObject.
/// </summary>
public class SetReferenceObjectByContextCommand : Command
{			
	public FixedGameObjectRef reference;
	public string varName;
	
	public SetReferenceObjectByContextCommand() 
	{
	}

	protected override void Execute(Context context)
	{
		base.Execute(context);
		
		if (!reference|| varName == null)
		{
			return;
		}
	
		// The name "nothing" is reserved to clear the reference without reading the context.
		if (varName == "nothing")
		{	
			reference.obj = null;
			return;
		}
		
		object res = context[varName];
		
		// A null result, or a result of any other type, leaves the reference unchanged.
		if (res is GameObject)
		{
			reference.obj = res as GameObject;
		}
		
		if (res is Component)
		{
			reference.obj = (res as Component).gameObject;
		}
	}
	
	public override void NameGameobject()
	{
		base.NameGameobject();
		
		string val = string.Empty;	
		
		if (reference == null)
		{
			val = "Null";
		}
		else
		{
			val = reference.gameObject.name;
		}
		namingBase.fullName = namingBase.order + "_" + namingBase.prefix + "SetReference" + val + namingBase.uniqueEnding;
		gameObject.name = namingBase.fullName;
	}
}
