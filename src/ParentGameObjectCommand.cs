using UnityEngine;

/// <summary>
/// Command that reparents one GameObject under another and reports the change to RTComponent; it
/// does nothing unless both fields and both resolved objects are present.
/// </summary>
public class ParentGameObjectCommand : Command
{	
	public GameObject obj;
	public GameObject parent;

	public ParentGameObjectCommand() 
	{
	}
	
	protected override void Execute (Context context)
	{
		base.Execute (context);
		
		if (obj&&parent)
		{
			GameObject o = Ref.getObj(obj);
			GameObject p = Ref.getObj(parent);
				
			if (o&&p)
			{
				// Assigning transform.parent keeps the object's world position, and
				// RTComponent.ParentChanged is called only after the new parent is in place.
				o.transform.parent = p.transform;
				RTComponent.ParentChanged(o);
			}
		}
	}

	public override void NameGameobject()
	{
		base.NameGameobject();
		
		string val = string.Empty;	
		
		if (obj == null)
		{
			val = "Null";
		}
		else
		{
			val = obj.gameObject.name;
		}
		namingBase.fullName = namingBase.order + "_" + namingBase.prefix + "Parent" + val + namingBase.uniqueEnding;
		gameObject.name = namingBase.fullName;
	}
}
