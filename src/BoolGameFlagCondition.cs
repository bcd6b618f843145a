/*
 * Compares a bool game flag with a configured value and reports a match as the condition result. A
 * missing flag counts as a pass. ReplaceReferences remaps the flag before checks, and
 * NameGameobject labels the object after the flag.
 */
using UnityEngine;

public class BoolGameFlagCondition : Condition
{
	public bool valueToCheck;
	public BoolGameFlag boolGameFlag;
	private bool fulfilled;

	public override void ReplaceReferences (ReferenceRepository refRep)
	{
		refRep.ReplaceReference(ref boolGameFlag);
	}

	protected override void Enable ()
	{
		base.Enable ();
		fulfilled = false;
	}
	
	public override bool CheckFulfilled (Context context = null)
	{
		if (base.CheckFulfilled (context)) {
			return true;
		}
		BoolGameFlag flag = Ref.get<BoolGameFlag>(boolGameFlag);
		// Apart from a missing flag, valueToCheck false and a flag value of false gives true.
		fulfilled = flag == null || valueToCheck == flag.value;
		return fulfilled;
	}


	public override void NameGameobject ()
	{
		base.NameGameobject ();
		string contName = string.Empty;
		if (boolGameFlag == null) {
			contName = "Null";
		} else {
			contName = boolGameFlag.gameObject.name;
		}
		namingBase.fullName = namingBase.order + "_" + namingBase.prefix + "Bool" + contName + namingBase.uniqueEnding;
		gameObject.name = namingBase.fullName;
	}
}
