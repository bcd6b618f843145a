/*
 * Replaces the popup list's whole options list with items when run, and names its object after the
 * list.
 */
using UnityEngine;
using System.Collections.Generic;

public class ChangePopListOptionsCommand : Command 
{
	public UIPopupList list;
	public List<string> items;
	
	protected override void Execute(Context context)
	{
		base.Execute(context);
		list.Get<UIPopupList>().items = items;
	}

	public override void NameGameobject ()
	{
		base.NameGameobject ();
		
		string name = string.Empty;
		
		if(list == null)
		{
			name = "Null";
		}
		else
		{
			name = list.gameObject.name;
		}
		// Gives order_prefixChangeList plus the list's object name and the ending, or
		// ChangeListNull when no list is set.
		namingBase.fullName = namingBase.order + "_" + namingBase.prefix + "ChangeList" + name + namingBase.uniqueEnding;
		gameObject.name = namingBase.fullName;
	}	
}
