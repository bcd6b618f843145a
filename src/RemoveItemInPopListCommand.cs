/*
 * When run, removes the first entry equal to item from a popup list's options, and leaves the list
 * unchanged if there is none. Names its object RemoveItem plus the list's name.
 */
using UnityEngine;
using System.Collections.Generic;

public class RemoveItemInPopListCommand : Command 
{
	public UIPopupList list;
	public string item;
	
	protected override void Execute(Context context)
	{
		base.Execute(context);
		list.Get<UIPopupList>().items.Remove(item);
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
		namingBase.fullName = namingBase.order + "_" + namingBase.prefix + "RemoveItem" + name + namingBase.uniqueEnding;
		gameObject.name = namingBase.fullName;
	}	
}
