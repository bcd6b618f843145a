/*
 * Command that appends a page, resolved through Ref.get, to a PageManager's pages collection.
 */
using UnityEngine;

public class AddPageCommand : Command
{
	public PageManager manager;
	public Page page;

	public AddPageCommand() 
	{
	}
	
	protected override void Execute(Context context)
	{
		base.Execute(context);
		
		// Each execution calls Add once, so running the command twice passes the same page to Add
		// twice.
		Ref.get(manager).pages.Add(Ref.get(page));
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
		namingBase.fullName = namingBase.order + "_" + namingBase.prefix + "Add" + val + namingBase.uniqueEnding;
		gameObject.name = namingBase.fullName;
	}
}
