/*
 * Command that holds a mode string; executing it runs only the base Command step.
 */
using UnityEngine;

public class ChangeKeyModeCommand : Command
{			
	public string mode = string.Empty;

	public ChangeKeyModeCommand() 
	{
	}

	protected override void Execute(Context context)
	{
		base.Execute(context);
	}
}
