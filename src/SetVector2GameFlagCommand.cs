using UnityEngine;

/// <summary>
/// Command that writes a fixed Vector2 into a Vector2GameFlag and saves it, chosen through a
/// SetMode switch whose only member is Value.
/// </summary>
public class SetVector2GameFlagCommand : Command
{			
	public Vector2GameFlag vectorGameFlag;
	public SetMode setMode;
	public Vector2 newValue = Vector2.zero;
	
	public SetVector2GameFlagCommand() 
	{
	}
	
	/// <summary>
	/// Lets a ReferenceRepository swap the vectorGameFlag field for another reference.
	/// </summary>
	public override void ReplaceReferences(ReferenceRepository refRep)
	{
		refRep.ReplaceReference(ref vectorGameFlag);
	}
	
	protected override void Execute(Context context)
	{
		base.Execute(context);
		
		Vector2GameFlag flag = Ref.get(vectorGameFlag);
		
		if (flag)
		{		
			switch (setMode)
			{	
			case SetMode.Value:	
				flag.value = newValue;
				break;
			// Any other mode value returns before Save, so the flag is neither changed nor saved.
			default:
				return;
			}
			flag.Save ();
		}	
	}
	
	public override void NameGameobject()
	{
		base.NameGameobject();
		
		string val = string.Empty;	
		
		if (vectorGameFlag == null)
		{
			val = "Null";
		}
		else
		{
			val = vectorGameFlag.gameObject.name;
		}
		namingBase.fullName = namingBase.order + "_" + namingBase.prefix + "SetVector2" + val + namingBase.uniqueEnding;
		gameObject.name = namingBase.fullName;
	}
		
	public enum SetMode
	{
		Value
	}
}
