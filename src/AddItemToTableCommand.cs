/*
 * Instantiates a prefab under a UI table and has the table lay out its children again.
 * NameGameobject renames this command's object from the naming parts and the table's name.
 */
using UnityEngine;

public class AddItemToTableCommand : Command 
{
	public UITable table;
	public GameObject item;

	protected override void Execute(Context context)
	{
		base.Execute(context);

		var obj = Instantiate(item) as GameObject;
		obj.transform.parent = table.transform;
		// Keeps local x and y but sets z to 0, so the new item lies in the table's plane.
		obj.transform.localPosition = new Vector3(obj.transform.localPosition.x, obj.transform.localPosition.y, 0);
		obj.transform.localScale = Vector3.one;

		table.Reposition();
	}

	public override void NameGameobject ()
	{
		base.NameGameobject ();
		
		string name = string.Empty;
		
		if(table == null)
		{
			name = "Null";
		}
		else
		{
			name = table.gameObject.name;
		}
		namingBase.fullName = namingBase.order + "_" + namingBase.prefix + "AddItemTo" + name + namingBase.uniqueEnding;
		gameObject.name = namingBase.fullName;
	}	
}
