/*
 * Sets a popup list's selection when run, doing nothing if Get finds no list, and names its object
 * after the list and the selection.
 */
using UnityEngine;

public class SetSelectionCommand : Command 
{
	public UIPopupList list;
	public string selection = string.Empty;
	public bool activateEvent;

	protected override void Execute(Context context)
	{
		base.Execute(context);

		var l = list.Get<UIPopupList>();

		if(l)
		{
			// usedKeyboard is set to the inverse of activateEvent before the selection changes.
			l.usedKeyboard = !activateEvent;
			l.selection = selection;
		}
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
		// Unlike the other commands, the list's name comes before SetTo and the selection.
		namingBase.fullName = namingBase.order + "_" + namingBase.prefix + name + "SetTo" + selection + namingBase.uniqueEnding;
		gameObject.name = namingBase.fullName;
	}
}
