/*
 * Execute does not finish the command; it completes only when Done calls Finish(true).
 */
using UnityEngine;

public class WaitForLoadedCommand : Command 
{
	protected override void Execute(Context context)
	{
	}

	public void Done()
	{
		Finish(true);
	}
}
