/*
 * Compares a float game flag against a fixed threshold with a selectable operator. The flag is
 * registered as a dependency before its value is read, and the object is named after the flag.
 */
using UnityEngine;

public class FloatGameFlagCondition : Condition
{
	public float valueToCheck;
	public FloatGameFlag floatGameFlag;
	public CompareMode compareMode;
	/// <summary>
	/// Operators apply with the flag value on the left: Greater with flag 2.5 and valueToCheck 2 is
	/// true.
	/// </summary>
	public enum CompareMode
	{
		Equals,
		Greater,
		Less,
		GreaterEquals,
		LessEquals
	}
	private bool fulfilled;
	
	public override void ReplaceReferences (ReferenceRepository refRep)
	{
		refRep.ReplaceReference(ref floatGameFlag);
	}

	public override bool CheckFulfilled (Context context = null)
	{
		if(base.CheckFulfilled (context)){
			return true;
		}
		DependsOn(floatGameFlag);
		float localValue = floatGameFlag.value;
		fulfilled = false;
		switch (compareMode) {
		case CompareMode.Equals:
			// Equality is exact, so a flag value of 1.0000001 does not equal 1.
			fulfilled = (localValue == valueToCheck);
			break;
		case CompareMode.Greater:
			fulfilled = localValue > valueToCheck;
			break;
		case CompareMode.Less:
			fulfilled = localValue < valueToCheck;
			break;
		case CompareMode.GreaterEquals:
			fulfilled = localValue >= valueToCheck;
			break;
		case CompareMode.LessEquals:
			fulfilled = localValue <= valueToCheck;
			break;
		// Values outside the five members count as fulfilled.
		default:
			return fulfilled = true;
		
		}
		return fulfilled;
	}


	public override void NameGameobject ()
	{
		base.NameGameobject ();
		string contName = string.Empty;
		if (floatGameFlag == null) {
			contName = "Null";
		} else {
			contName = floatGameFlag.gameObject.name;
		}
		namingBase.fullName = namingBase.order + "_" + namingBase.prefix + "Float" + contName + namingBase.uniqueEnding;
		gameObject.name = namingBase.fullName;
	}
}
