/*
 * Compares one int game flag, or one decimal digit of it, with a fixed value using a selectable
 * operator, and names its object after the flag.
 */
using UnityEngine;

public class IntGameFlagCondition : Condition
{
	public int valueToCheck;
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
	private bool fulfilled;
	
	public override bool CheckFulfilled (Context context = null)
	{
		if (base.CheckFulfilled (context)) {
			return true;
		}

        // Without a flag no comparison runs, and the result from the previous check is returned
        // unchanged.
        if(intGameFlag){
    		DependsOn(intGameFlag);
    		int localValue = intGameFlag.value;
            // compareSingleDigit 3 turns 4721 into 7 before it is compared with valueToCheck.
            if(compareSingleDigit>0){
                localValue = nthdigit(localValue, compareSingleDigit);
            }
    		fulfilled = false;
    		switch (compareMode) {
    		case CompareMode.Equals:
    			fulfilled = localValue == valueToCheck;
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
    		default:
    			return fulfilled = true;
    		}
        }
		return fulfilled;
	}

	    /// <summary>
	    /// Counts digits from the right with 1 as the ones place. Any n of 1 or less returns x %
	    /// 10.
	    /// </summary>
	    int nthdigit(int x, int n) {
  while (n > 1) {
    n--;
    x /= 10;
  }
  return x % 10;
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
