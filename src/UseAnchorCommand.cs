/*
 * Forwards to the assigned AnchorControl, calling Lift when liftAnchor is set and Use otherwise.
 */
using UnityEngine;

public class UseAnchorCommand : Command
{
	public AnchorControl control;
	public bool liftAnchor = false;
	protected override void Execute(Context context)
	{
		base.Execute(context);
		
		if (control){
			if (liftAnchor){
				control.Lift();
			}else{
				control.Use();
			}
		}
	}
}
