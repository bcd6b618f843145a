/*
 * Rolls a transform about its current forward axis so its up side leans toward upVector, logging
 * the Euler angles before and after.
 */
using UnityEngine;

public class TransformUpCommand : Command
{

	public Transform trans;
		public Vector3 upVector = Vector3.up;
	protected override void Execute (Context context)
	{
		base.Execute (context);
			
		MonoBehaviour.print("UP " + trans.rotation.eulerAngles);
		Vector3 forward = trans.forward;
		// LookRotation keeps the forward direction exact and aligns up only as far as it can stay
		// perpendicular to forward.
		trans.rotation = Quaternion.LookRotation(forward,upVector);
		MonoBehaviour.print("UP2 " + trans.rotation.eulerAngles);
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
		namingBase.fullName = namingBase.order + "_" + namingBase.prefix + "TransformUp" + contName + namingBase.uniqueEnding;
		gameObject.name = namingBase.fullName;
	}
}
