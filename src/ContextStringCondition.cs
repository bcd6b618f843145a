/*
 * Passes when the context entry named by varName equals one of the accepted strings. A missing
 * list, context or entry fails.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ContextStringCondition : Condition
{
	public string varName;
	public List<string> acceptedValues;
	
	public override bool CheckFulfilled (Context context = null)
	{
		if (base.CheckFulfilled (context)) {
			return true;
		}
		if (acceptedValues == null) {
			return false;
		}
		if (context == null) {
			return false;
		}
		if (context[varName] == null) {
			return false;
		}
		foreach (string tobj in acceptedValues) {
			// string.Equals(object) is ordinal and case-sensitive, and it is false for an entry
			// that is not a string.
			if (tobj.Equals(context[varName])) {
				return true;
			}
		}
		return false;
	}

	public override void NameGameobject ()
	{
		base.NameGameobject ();
		namingBase.fullName = namingBase.order + "_" + namingBase.prefix + "Context" + varName + namingBase.uniqueEnding;
		gameObject.name = namingBase.fullName;
	}
}
