using UnityEngine;

/// <summary>
/// Command that writes a string into a StringGameFlag, either a fixed value or one looked up in the
/// context, and then saves the flag.
/// </summary>
public class SetStringGameFlagCommand : Command
{			
	public StringGameFlag stringGameFlag;
	public bool getValueFromContext = false;
	public string value = string.Empty;
	
	public SetStringGameFlagCommand() 
	{
	}
	
	/// <summary>
	/// Lets a ReferenceRepository swap the stringGameFlag field for another reference.
	/// </summary>
	public override void ReplaceReferences(ReferenceRepository refRep)
	{
		refRep.ReplaceReference(ref stringGameFlag);
	}
	
	protected override void Execute (Context context)
	{
		base.Execute (context);
		
		StringGameFlag flag = Ref.get(stringGameFlag);
			
		if (flag)
		{		
			if (getValueFromContext)
			{
				// In this mode, value is the name of a context variable and not the string to
				// write; a non-string result keeps the old flag value, which is still saved.
				object result = context [value];
				
				if (result is string)
				{
					flag.value = result as string;
				}
			}
			else
			{
				flag.value = value;
			}
			
			flag.Save ();	
		}
		else
		{
			log("No condition connected to.");
			return;	
		}
	}
	
	public override void NameGameobject()
	{
		base.NameGameobject();
		
		string val = string.Empty;	
		
		if (stringGameFlag == null)
		{
			val = "Null";
		}
		else
		{
			val = stringGameFlag.gameObject.name;
		}
		namingBase.fullName = namingBase.order + "_" + namingBase.prefix + "SetString" + val + namingBase.uniqueEnding;
		gameObject.name = namingBase.fullName;
	}
}
