/*
 * Changes a float flag according to setMode and then saves it. The modes cover plain assignment,
 * arithmetic with newValue, rounding, time stamps and the distance between two Vector2 flags. Only
 * the float flag goes through ReplaceReferences, and NameGameobject names the object after it.
 */
using UnityEngine;


public class SetFloatGameFlagCommand : Command
{
	public FloatGameFlag floatGameFlag;
	
	public enum SetMode{Value, AddValue, SubValue, PlusOne, MinusOne, MulValue, DivValue, Round, SetTime, SetTimeSinceLoad, Vector2Distance}
	public SetMode setMode;
	public float newValue;
	public int roundTo;

	public Vector2GameFlag vecGameFlag1;
	public Vector2GameFlag vecGameFlag2;
	
	public override void ReplaceReferences(ReferenceRepository refRep){
		refRep.ReplaceReference(ref floatGameFlag);
	}
	
	protected override void Execute( Context context )
	{
		
		base.Execute( context );
		
		FloatGameFlag flag = floatGameFlag.Ref();
		if ( flag)
		{
			switch(setMode){
			case SetMode.Value: flag.value = newValue; break;
			case SetMode.PlusOne: flag.value = flag.value + 1; break;
			case SetMode.MinusOne: flag.value = flag.value - 1; break;
			case SetMode.AddValue: flag.value = flag.value + newValue; break;
			case SetMode.SubValue: flag.value = flag.value - newValue; break;
			case SetMode.MulValue: flag.value = flag.value * newValue; break;
			case SetMode.DivValue: 
					// A zero divisor logs an error and leaves the value as it was, but Save still
					// runs.
					if (newValue != 0)
						flag.value = flag.value / newValue; 
					else
					{
						Debug.LogError("NewValue was 0 in Divition.");
					}
				break;
			// roundTo sets the steps per unit. With roundTo 4, 2.38 becomes Round(9.52) / 4 = 10 /
			// 4 = 2.5. Mathf.Round sends exact halves to the even number. With roundTo 0 the
			// result is 0 / 0, which is NaN.
			case SetMode.Round: flag.value = Mathf.Round(flag.value*roundTo)/roundTo; break;
			// Time.time counts seconds since the game started, while Time.timeSinceLevelLoad
			// restarts from zero when a level loads.
			case SetMode.SetTime: flag.value = Time.time; break;
			case SetMode.SetTimeSinceLoad: flag.value = Time.timeSinceLevelLoad; break;

			case SetMode.Vector2Distance: flag.value = Vector2.Distance(vecGameFlag1.Ref().value, vecGameFlag2.Ref().value); break;
			// A mode outside the enum returns without saving.
			default: return;
			}
			flag.Save();
		}				
	}


	public override void NameGameobject()
	{
		base.NameGameobject();

		string fGF;
		if (floatGameFlag == null)
			fGF = "Null";
		else
			fGF = floatGameFlag.gameObject.name;

		namingBase.fullName = namingBase.order + "_" + namingBase.prefix + "SetFloat" + fGF + namingBase.uniqueEnding;
		gameObject.name = namingBase.fullName;
	}
}
