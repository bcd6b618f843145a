/*
 * Changes an int flag according to setMode and saves it. The modes cover assignment, arithmetic
 * with value, replacing one decimal digit and drawing a random number. Only the int flag passes
 * through ReplaceReferences, and NameGameobject names the object after it.
 */
using System;
using UnityEngine;



public class SetIntGameFlagCommand : Command
{
	public IntGameFlag intGameFlag;
	public enum SetMode{ Value, AddValue, SubValue, PlusOne, MinusOne, MulValue, DivValue, SetDigit, RandomInt }
	public SetMode setMode;
	public int value;
	public int maxRandomInt;
	public int digit = 1;
	
	public override void ReplaceReferences(ReferenceRepository refRep){
		refRep.ReplaceReference(ref intGameFlag);
	}
	
	/// <summary>
	/// Returns digit n of x, counted from the right with n = 1 as the units digit. For x = 4721 and
	/// n = 2 it divides once, to 472, and returns 2.
	/// </summary>
	int nthdigit(int x, int n) 
	{
		while (n > 1) {
			n--;
			x /= 10;
		}
		return x % 10;
	}
	
	
	protected override void Execute( Context context )
	{
		
		base.Execute( context );
		
		
		IntGameFlag flag = intGameFlag.Ref();
		if ( flag) 
		{		

			switch(setMode){
				case SetMode.Value: flag.value = value; break;
				case SetMode.PlusOne: flag.value = flag.value + 1; break;
				case SetMode.MinusOne: flag.value = flag.value - 1; break;
				case SetMode.AddValue: flag.value = flag.value + value; break;
				case SetMode.SubValue: flag.value = flag.value - value; break;
				case SetMode.MulValue: flag.value = flag.value * value; break;
				case SetMode.DivValue: 
					// The division truncates toward zero. A zero divisor only logs a message, and
					// Save still runs.
					if (value != 0) 
						flag.value = flag.value / value; 
					else
					{
						log("Dividing value was 0 in IntGameflagCommand.");
					}
					break;
				// Adds the difference between the new and old digit, multiplied by 10^(digit-1).
				// For 4721 with digit 3 and value 9, the old digit is 7, giving 4721 + (9 - 7) *
				// 100 = 4921. value is not limited to 0 to 9, so a value of 12 carries into the
				// higher digits.
				case SetMode.SetDigit: flag.value  = flag.value + (value - nthdigit(flag.value,digit))*(int) Math.Pow(10,digit-1); break;
				case SetMode.RandomInt:
					// Random.Range with ints excludes its maximum, so the +1 makes maxRandomInt
					// itself reachable: maxRandomInt 5 yields 0 to 5.
					flag.value = UnityEngine.Random.Range(0,maxRandomInt+1);
					break;
				default: return;
			}
			flag.Save();
		}				
	}

	public override void NameGameobject()
	{
		base.NameGameobject();

		string iGF;
		if (intGameFlag == null)
			iGF = "Null";
		else
			iGF = intGameFlag.gameObject.name;

		namingBase.fullName = namingBase.order + "_" + namingBase.prefix + "SetInt" + iGF + namingBase.uniqueEnding;
		gameObject.name = namingBase.fullName;
	}
}
