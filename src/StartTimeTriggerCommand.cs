/*
 * Starts or stops the timer on the referenced time trigger when the command executes, and names
 * the command's game object after that trigger.
 */
using UnityEngine;

public class StartTimeTriggerCommand : Command {

	public TriggerTime timeTrigger = null;
	
	public bool start = true;
	
	public StartTimeTriggerCommand() : base()
	{
	}
   
    protected override void Execute(Context context)
    {
		base.Execute(context);
		if (start)
			timeTrigger.StartTimer();
		else
			timeTrigger.StopTimer();
    }
	
	public override void NameGameobject() 
	{
		base.NameGameobject();
		
		string otherName = string.Empty;
		
		if(timeTrigger == null)
		{
			otherName = "Null";
		}
		else
		{
			otherName =  timeTrigger.gameObject.name;
		}
		
		// With order 3, prefix "Cmd_", trigger "Door" and ending "_a", this gives
		// "3_Cmd_TimeTriggerDoor_a".
		namingBase.fullName = namingBase.order + "_"+namingBase.prefix + "TimeTrigger" + otherName + namingBase.uniqueEnding;
		name = namingBase.fullName;
	}
	
}
