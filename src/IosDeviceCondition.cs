/*
 * Past the base check the result is fixed: inlist is always false, so the condition holds only
 * when trueIfInList is false.
 */
using UnityEngine;

public class IosDeviceCondition : Condition
{
	// Checks if the actual Iosdevice is in the list
	public bool trueIfInList = true;

	public override bool CheckFulfilled (Context context = null)
	{
		if (base.CheckFulfilled (context)) {
			return true;
		}

		bool inlist = false;
		
		return inlist == trueIfInList;
	}

	public override void NameGameobject ()
	{
		base.NameGameobject ();
		namingBase.fullName = namingBase.order + "_" + namingBase.prefix + "iosDevide" + namingBase.uniqueEnding;
		gameObject.name = namingBase.fullName;
	}
}
