/*
 * Applies one arithmetic operation, chosen by setMode, that combines a target float flag with a
 * modifying float flag, and saves the result into the target. Both flags must resolve through Ref,
 * or nothing happens. ReplaceReferences hands both flag fields to a reference repository.
 * NameGameobject names the object after the target flag.
 */
using UnityEngine;


public class CalcFloatWithFloatGameflagCommand : Command
{
	public FloatGameFlag toChangeFloatGameFlag;
	public FloatGameFlag modifyingFloatGameFlag;
	
	public enum SetMode{SetFloat,AddFloat, SubFloat, MulFloat, DivFloat}
	public SetMode setMode;

	public Vector2GameFlag vecGameFlag1;
	public Vector2GameFlag vecGameFlag2;
	
	public override void ReplaceReferences(ReferenceRepository refRep){
		refRep.ReplaceReference(ref toChangeFloatGameFlag);
		refRep.ReplaceReference(ref modifyingFloatGameFlag);
	}
	
	protected override void Execute( Context context )
	{
		
		base.Execute( context );

		FloatGameFlag toChange = toChangeFloatGameFlag.Ref();
		FloatGameFlag modifying = modifyingFloatGameFlag.Ref();
		
		// If either flag is missing, no value changes and nothing is saved.
		if (toChange && modifying)
		{		
			switch(setMode){
				case SetMode.SetFloat: toChange.value = modifying.value; 
					break;
				case SetMode.AddFloat: toChange.value = toChange.value + modifying.value;
					break;
				case SetMode.SubFloat: toChange.value = toChange.value - modifying.value;
					break;
				case SetMode.MulFloat: toChange.value = toChange.value * modifying.value;
					break;
				// Dividing by zero logs a message and leaves the value unchanged, but the break
				// still reaches Save below.
				case SetMode.DivFloat: 
					if (modifying.value != 0)
						toChange.value = toChange.value / modifying.value; 
					else
					{
						log("Dividing value was 0 in CalcFloatWithFloatGameflagCommand.");
					}
					break;
				// A mode outside the enum returns before Save.
				default: return;
			}
			
			toChange.Save();
		}			
	}

	public override void NameGameobject()
	{
		base.NameGameobject();

		string toC;
		if (toChangeFloatGameFlag == null)
			toC = "Null";
		else
			toC = toChangeFloatGameFlag.gameObject.name;

		// For example, order 3 with an empty prefix and ending and a target named Score gives
		// "3_CalcFloatScore".
		namingBase.fullName = namingBase.order + "_" + namingBase.prefix + "CalcFloat" + toC + namingBase.uniqueEnding;
		gameObject.name = namingBase.fullName;
	}
}
