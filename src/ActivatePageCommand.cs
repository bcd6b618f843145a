/*
 * Command that makes a page the active page of a PageManager, and skips the assignment when no
 * manager is assigned.
 */
using UnityEngine;

public class ActivatePageCommand : Command
{			
	public PageManager pageManager;
	public Page page;
	
	public ActivatePageCommand() 
	{
	}
	
	protected override void Execute(Context context)
	{
		base.Execute(context);
		
		if (pageManager)
		{
			// The page field is assigned as it stands, null included, without going through
			// Ref.get.
			Ref.get(pageManager).ActivePage = page;		
		}
	}
	
	public override void NameGameobject()
	{
		base.NameGameobject();
		
		string val = string.Empty;	
		
		if (page == null)
		{
			val = "Null";
		}
		else
		{
			val = page.gameObject.name;
		}
		namingBase.fullName = namingBase.order + "_" + namingBase.prefix + "SetPage" + val + namingBase.uniqueEnding;
		gameObject.name = namingBase.fullName;
	}
}
