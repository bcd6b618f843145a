using UnityEngine;
#if UNITY_EDITOR
using UnityEditor;
#endif


public class EditorMessageCommand : Command
{
	public string title = "Debug Message";
	public string message = "This is a debug message.";
	public string ok = "Ok";


	protected override void Execute( Context context )
	{	
		base.Execute( context );
		#if UNITY_EDITOR
		EditorUtility.DisplayDialog (title, message, ok);
		#endif
	}

	public override void NameGameobject()
	{
		base.NameGameobject();

		namingBase.fullName = namingBase.order + "_" + namingBase.prefix + "EditorMessage" + namingBase.uniqueEnding;
		gameObject.name = namingBase.fullName;	
	}
}
