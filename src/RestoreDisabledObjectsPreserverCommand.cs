/*
 * Command that calls Restore on an assigned DisabledObjectsPreserver, used directly and not
 * through Ref.get.
 */
using UnityEngine;

public class RestoreDisabledObjectsPreserverCommand : Command
{			
	public DisabledObjectsPreserver preserver;
	
	public RestoreDisabledObjectsPreserverCommand() 
	{
	}
	
	protected override void Execute(Context context)
	{
		base.Execute(context);
		
		preserver.Restore();
	}
}
