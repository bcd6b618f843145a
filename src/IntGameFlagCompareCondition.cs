/*
 * Compares two int game flags, or one decimal digit of each, with a selectable operator. Both
 * flags are remapped in ReplaceReferences and registered as dependencies before their values are
 * read. The object is named after the first flag.
 */
using UnityEngine;

public class IntGameFlagCompareCondition : Condition
{
	public IntGameFlag intGameFlag;
	public CompareMode compareMode;
	public enum CompareMode
	{
		Equals,
		Greater,
		Less,
		GreaterEquals,
		LessEquals
	}
    public int compareSingleDigit;

    public IntGameFlag compareToIntGameFlag;

	private bool fulfilled;
	
	public override void ReplaceReferences (ReferenceRepository refRep)
	{
		refRep.ReplaceReference(ref intGameFlag);
		refRep.ReplaceReference(ref compareToIntGameFlag);
	}



 
    /// <summary>
    /// Returns the n-th decimal digit from the right, with 1 as the ones place: x 4721 with n 2
    /// divides once to 472 and returns 2. A negative x gives a negative digit, so -47 with n 1
    /// gives -7.
    /// </summary>
    int nthdigit(int x, int n) {
  while (n > 1) {
    n--;
    x /= 10;
  }
  return x % 10;
}

	
	public override bool CheckFulfilled (Context context = null)
	{
		if (base.CheckFulfilled (context)) {
			return true;
		}

    		DependsOn(intGameFlag);
		int localValue = intGameFlag.value;
        // Zero or below compares the whole values.
        if(compareSingleDigit>0){
            localValue = nthdigit(localValue, compareSingleDigit);
        }


    		DependsOn(compareToIntGameFlag);
        // Precondition: both intGameFlag and compareToIntGameFlag are assigned. Both are remapped
        // in ReplaceReferences.
        int checkValue = compareToIntGameFlag.value;
        if(compareSingleDigit>0){
            checkValue = nthdigit(checkValue, compareSingleDigit);
        }


		fulfilled = false;
		switch (compareMode) {
		case CompareMode.Equals:
			// The first flag stays on the left. With digit 2, values 4721 and 4731 compare 2 with
			// 3, so Less holds.
			fulfilled = (localValue == checkValue);
			break;
		case CompareMode.Greater:
			fulfilled = localValue > checkValue;
			break;
		case CompareMode.Less:
			fulfilled = localValue < checkValue;
			break;
		case CompareMode.GreaterEquals:
			fulfilled = localValue >= checkValue;
			break;
		case CompareMode.LessEquals:
			fulfilled = localValue <= checkValue;
			break;
		default:
			return fulfilled = true;
		
		}
		return fulfilled;
	}


	public override void NameGameobject ()
	{
		base.NameGameobject ();
		string contName = string.Empty;
		if (intGameFlag == null) {
			contName = "Null";
		} else {
			contName = intGameFlag.gameObject.name;
		}
		namingBase.fullName = namingBase.order + "_" + namingBase.prefix + "Int" + contName + namingBase.uniqueEnding;
		gameObject.name = namingBase.fullName;
	}
}
