/*
 * Lets execution continue only for the named event. It cancels when the context's "Event" entry is
 * an RTEvent or a string whose name differs from eventName.
 */
using UnityEngine;

public class EventCommand : Command
{
	public string eventName;
	
	protected override void Execute( Context context )
	{
		
		base.Execute( context );

		RTEvent ev = context["Event"] as RTEvent;
		if (ev && ev.eventName != eventName)
		{
			CancelExecution();
			return;
		}

		// An entry of neither type passes both checks and lets execution continue.
		string evstr = context["Event"] as string;
		if (evstr != null && evstr != eventName)
		{
			CancelExecution();
			return;
		}
	}

	public override void NameGameobject()
	{
		base.NameGameobject();

		// The object is named by the event name alone, with no order or prefix.
		namingBase.fullName = eventName;
		gameObject.name = namingBase.fullName;	
	}
}
