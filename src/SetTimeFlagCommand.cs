using UnityEngine;

/// <summary>
/// Command that asks a TimeGameFlag to save a time under its actionNumber and mission fields, and
/// does nothing when no flag is assigned.
/// </summary>
public class SetTimeFlagCommand : Command
{			
	public int actionNumber;
	public int mission;
	public TimeGameFlag timeFlag;
	
	public SetTimeFlagCommand() 
	{
	}
	
	protected override void Execute(Context context)
	{
		base.Execute(context);
		if (timeFlag)
		{
			// timeFlag is used directly here, not resolved through Ref.get.
			timeFlag.SaveTime(actionNumber, mission);
		}
	}
	
	
	public override void NameGameobject()
	{
		base.NameGameobject();
		
		string val = string.Empty;	
		
		if (timeFlag == null)
		{
			val = "Null";
		}
		else
		{
			val = timeFlag.gameObject.name;
		}
		namingBase.fullName = namingBase.order + "_" + namingBase.prefix + "SetTime" + val + namingBase.uniqueEnding;
		gameObject.name = namingBase.fullName;
	}

}
