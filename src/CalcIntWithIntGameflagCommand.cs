/*
 * Integer counterpart of the float calculation: it applies the operation picked by setMode to a
 * target int flag using a modifying int flag, then saves the target. ReplaceReferences passes both
 * flag fields to the reference repository. NameGameobject names the object after the target flag.
 */
using UnityEngine;


public class CalcIntWithIntGameflagCommand : Command
{
	public IntGameFlag toChangeIntGameFlag;
	public IntGameFlag modifyingIntGameFlag;
	
	public enum SetMode{SetInt,AddInt, SubInt, MulInt, DivInt}
	public SetMode setMode;
	
	
	public override void ReplaceReferences(ReferenceRepository refRep){
		refRep.ReplaceReference(ref toChangeIntGameFlag);
		refRep.ReplaceReference(ref modifyingIntGameFlag);
	}
	
	/// <summary>
	/// Returns the n-th decimal digit of x, counted from the right with n = 1 as the units digit.
	/// For x = 4721 and n = 3 it divides twice, to 47, and returns 7. For a negative x the result
	/// is negative, since the C# remainder keeps the sign of x.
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

		IntGameFlag toChange = toChangeIntGameFlag.Ref();
		IntGameFlag modifying = modifyingIntGameFlag.Ref();

		
		if (toChange && modifying)
		{		
			
			// The arithmetic runs in the default unchecked context, so a result beyond the int
			// range wraps around instead of throwing.
			switch(setMode){
				case SetMode.SetInt: toChange.value = modifying.value; break;
				case SetMode.AddInt: toChange.value = toChange.value + (modifying.value); break;
				case SetMode.SubInt: toChange.value = toChange.value - (modifying.value); break;
				case SetMode.MulInt: toChange.value = toChange.value * (modifying.value); break;
				// Integer division truncates toward zero, so 7 / 2 gives 3 and -7 / 2 gives -3. A
				// zero divisor only logs a warning, and the unchanged value is still saved.
				case SetMode.DivInt: 
					if (modifying.value != 0) 
						toChange.value = toChange.value / (modifying.value); 
					else
					{
						logWarning("Dividing value was 0 in CalcIntWithIntGameflagCommand");
					}
					break;
				// A mode outside the enum returns without saving.
				default: return;
			}
			toChange.Save();
		}			
	}

	public override void NameGameobject()
	{
		base.NameGameobject();

		string toC;
		if (toChangeIntGameFlag == null)
			toC = "Null";
		else
			toC = toChangeIntGameFlag.gameObject.name;

		namingBase.fullName = namingBase.order + "_" + namingBase.prefix + "CalcInt" + toC + namingBase.uniqueEnding;
		gameObject.name = namingBase.fullName;
	}
}
