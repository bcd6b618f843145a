using UnityEngine;


[ExecuteInEditMode]
public class DebugCommand : Command
{
	public string text = "I'm a debug Command";

	public RTBase.DebugLevel debugLevel = RTBase.DebugLevel.Rough;

	protected override void Execute( Context context )
	{

		base.Execute( context );

		#if UNITY_EDITOR
		Debug.Log( text );
		#endif
		log( debugLevel, text );

	}

	public override void NameGameobject()
	{
		base.NameGameobject();

		namingBase.fullName = namingBase.order + "_" + namingBase.prefix + "Debug" + namingBase.uniqueEnding;
		gameObject.name = namingBase.fullName;	
	}

}
