/*
 * Writes a fixed bool into the referenced flag and saves it, or logs a warning when the flag does
 * not resolve. ReplaceReferences hands the flag field to the reference repository, and
 * NameGameobject names the object after the flag.
 */
using UnityEngine;


public class SetBoolGameFlagCommand : Command
{
	public bool value;
	public BoolGameFlag boolGameFlag;
	
	public override void ReplaceReferences(ReferenceRepository refRep){
		refRep.ReplaceReference(ref boolGameFlag);
	}
	
	protected override void Execute( Context context )
	{
		
		base.Execute( context );
		
		BoolGameFlag flag = boolGameFlag.Ref();
		if ( flag) {
			flag.value = value;
			flag.Save();
		}else{
			logWarning("No Gameflag connected.");
		}
	}

	public override void NameGameobject()
	{
		base.NameGameobject();

		string bF;
		if (boolGameFlag == null)
			bF = "Null";
		else
			bF = boolGameFlag.gameObject.name;

		namingBase.fullName = namingBase.order + "_" + namingBase.prefix + "SetBool" + bF + namingBase.uniqueEnding;
		gameObject.name = namingBase.fullName;
	}
}
