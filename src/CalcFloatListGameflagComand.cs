/*
 * Adds up every number in a float list flag and writes the total into a float flag, which is then
 * saved. NameGameobject names the object after the list flag.
 */
using UnityEngine;


public class CalcFloatListGameflagComand : Command
{
	public FloatListGameFlag listFlag;
	public FloatGameFlag addedValues;
	float sum = 0;
	
	protected override void Execute( Context context )
	{
		
		base.Execute( context );

		// The sum lives in a field, so it is reset here; otherwise a second execution would add
		// onto the previous total.
		sum = 0;
		FloatListGameFlag list = listFlag.Ref();

		if (list)
		{
			foreach (var v in list.floatList)
			{
				sum += v;
			}

			var sumFlag = addedValues.Ref();
			sumFlag.value = sum;
			sumFlag.Save();
		}
	}

	public override void NameGameobject()
	{
		base.NameGameobject();

		string lF;
		if (listFlag == null)
			lF = "Null";
		else
			lF = listFlag.gameObject.name;

		namingBase.fullName = namingBase.order + "_" + namingBase.prefix + "AddUp" + lF + namingBase.uniqueEnding;
		gameObject.name = namingBase.fullName;
	}
}
