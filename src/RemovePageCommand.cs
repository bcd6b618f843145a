using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Command that removes a page, resolved through Ref.get, from a PageManager's pages collection,
/// and names itself after the page.
/// </summary>
public class RemovePageCommand : Command
{
	public PageManager manager;
	public Page page;
	
	public RemovePageCommand() 
	{
	}
	
	protected override void Execute(Context context)
	{
		base.Execute(context);
		
		// The naming below reads the page field directly, so it shows the assigned page and not
		// the one that Ref.get resolves.
		Ref.get(manager).pages.Remove(Ref.get(page));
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
		namingBase.fullName = namingBase.order + "_" + namingBase.prefix + "Remove" + val + namingBase.uniqueEnding;
		gameObject.name = namingBase.fullName;
	}
}
