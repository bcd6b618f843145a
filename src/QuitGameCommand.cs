/*
 * Asks Unity to quit the application when executed; Application.Quit has no effect in the editor.
 */
using UnityEngine;


public class QuitGameCommand : Command
{
	

	protected override void Execute( Context context )
	{
		base.Execute( context );
		
		Application.Quit();
	}

	public override void NameGameobject()
	{
		base.NameGameobject();
		namingBase.fullName = namingBase.order + "_" + namingBase.prefix + "QuitGame" + namingBase.uniqueEnding;
		gameObject.name = namingBase.fullName;	
	}
}
