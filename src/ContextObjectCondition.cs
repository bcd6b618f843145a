/*
 * Passes when the context entry named by varName is one of the accepted GameObjects. A missing
 * list, context or entry fails.
 */
using System.Collections.Generic;
using UnityEngine;

public class ContextObjectCondition : Condition
{
	public string varName;
	public List<GameObject> acceptedObjects;
	
	public override bool CheckFulfilled (Context context = null)
	{
		if (base.CheckFulfilled (context)) {
			return true;
		}
		if (acceptedObjects == null) {
			return false;
		}
		if (context == null) {
			return false;
		}
		if (context[varName] == null) {
			return false;
		}
		foreach (GameObject tobj in acceptedObjects) {
			// The object cast makes this a reference comparison, so only the very same instance
			// matches.
			if ((object)tobj == context[varName]) {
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
