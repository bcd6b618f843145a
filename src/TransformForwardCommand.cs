/*
 * Turns a transform so its forward axis points along a configured vector when the command
 * executes.
 */
using UnityEngine;

public class TransformForwardCommand : Command
{

	public Transform trans;
    public Vector3 forwardVector = Vector3.zero;
	protected override void Execute (Context context)
	{
		base.Execute (context);
	

        // Assigning forward replaces the rotation, while position and scale stay as they are.
        trans.forward = forwardVector;	
	}


	public override void NameGameobject ()
	{
		base.NameGameobject ();
		string contName = string.Empty;
		if (trans == null) {
			contName = "Null";
		} else {
			contName = trans.gameObject.name;
		}
		namingBase.fullName = namingBase.order + "_" + namingBase.prefix + "TransformForward" + contName + namingBase.uniqueEnding;
		gameObject.name = namingBase.fullName;
	}
}
