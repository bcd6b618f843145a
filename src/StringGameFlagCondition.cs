/*
 * Tests a string game flag for equality, or for inequality when isNot is set, against a fixed
 * value. A missing flag passes in both modes.
 */
using System;
using UnityEngine;

public class StringGameFlagCondition : Condition
{
	public StringGameFlag flag;
	public string valueToCheck;
	public bool isNot;
	private bool fulfilled;

	public override void ReplaceReferences (ReferenceRepository refRep)
	{
		refRep.ReplaceReference(ref flag);
	}

	protected override void Enable ()
	{
		base.Enable ();
		// Cleared on enable so no earlier result survives a disable.
		fulfilled = false;
	}
	
	public override bool CheckFulfilled (Context context = null)
	{
		if (base.CheckFulfilled (context)) {
			return true;
		}
			
		DependsOn(flag);

		if (isNot) {
			// String == and != compare characters ordinally and case-sensitively, and two nulls
			// count as equal.
			fulfilled = flag == null || valueToCheck != flag.value;	
		} else {
			fulfilled = flag == null || valueToCheck == flag.value;
		}
		return fulfilled;
	}


	public override void NameGameobject ()
	{
		base.NameGameobject ();
		string contName = string.Empty;
		if (flag == null) {
			contName = "Null";
		} else {
			contName = flag.gameObject.name;
		}
		namingBase.fullName = namingBase.order + "_" + namingBase.prefix + "String" + contName + namingBase.uniqueEnding;
		gameObject.name = namingBase.fullName;
	}
}
