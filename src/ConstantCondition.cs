/*
 * Returns a fixed, configured result unless the base check already passes, and names its object
 * with a Constant tag.
 */
using UnityEngine;

public class ConstantCondition : Condition
{
	public bool constantValue;

	public override bool CheckFulfilled (Context context = null)
	{
		if (base.CheckFulfilled (context)) {
			return true;
		}
		return constantValue;
	}

	public override void NameGameobject ()
	{
		base.NameGameobject ();
		namingBase.fullName = namingBase.order + "_" + namingBase.prefix + "Constant" + namingBase.uniqueEnding;
		gameObject.name = namingBase.fullName;
	}
}
