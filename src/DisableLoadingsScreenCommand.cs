using UnityEngine;

/// <summary>
/// Command that tells a LoadingScreen, resolved through Ref.get, to hide itself; its GameObject
/// name uses only the fixed tag and no target name.
/// </summary>
public class DisableLoadingsScreenCommand : Command
{			
	public LoadingScreen  loadingScreen;
	
	public DisableLoadingsScreenCommand() 
	{
	}
	
	protected override void Execute(Context context)
	{
		base.Execute(context);
		
		Ref.get(loadingScreen).DisableLoadingScreen();	
	}
	
	public override void NameGameobject()
	{
		base.NameGameobject();
		namingBase.fullName = namingBase.order + "_" + namingBase.prefix + "DisableLoading" + namingBase.uniqueEnding;
		gameObject.name = namingBase.fullName;
	}
}
