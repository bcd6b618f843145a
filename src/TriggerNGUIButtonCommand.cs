/*
 * Sends the message named by the trigger value to the target. It also sends it to UICamera's
 * generic event handler when one is set and differs from the target, so both receive the same
 * event, and neither needs a receiver.
 */
using UnityEngine;
using AnimationOrTween;

public class TriggerNGUIButtonCommand : Command 
{
	public GameObject target;
	public Trigger trigger;

	static void Notify (GameObject go, string funcName, object obj)
	{
		if (go != null)
		{
			go.SendMessage(funcName, obj, SendMessageOptions.DontRequireReceiver);

			GameObject messageControl = UICamera.genericEventHandler;
			
			if(messageControl != null && messageControl != go)
			{
				messageControl.SendMessage(funcName, obj, SendMessageOptions.DontRequireReceiver);
			}
		}
	}
	
	protected override void Execute (Context context)
	{
		base.Execute (context);

		Notify(target, trigger.ToString(), null);
	}
}
