using System.Collections.Generic;
using UnityEngine;
using System.Collections.Generic;


public class ResetChildFlagsCommand : Command
{
	
	public GameObject parent;
	
	/// <summary>
	/// Resets every flag under parent, inactive children included, to 0, empty, false, zero vector
	/// or an empty list, and saves each.
	/// </summary>
	protected override void Execute( Context context )
	{
		
		base.Execute( context );

		if (parent)
		{
			IntGameFlag[] children1 = parent.GetComponentsInChildren<IntGameFlag>(true);
			StringGameFlag[] children2 = parent.GetComponentsInChildren<StringGameFlag>(true);
			BoolGameFlag[] children3 = parent.GetComponentsInChildren<BoolGameFlag>(true);
			FloatGameFlag[] children4 = parent.GetComponentsInChildren<FloatGameFlag>(true);
			Vector2GameFlag[] children5 = parent.GetComponentsInChildren<Vector2GameFlag>(true);
			FloatListGameFlag[] children6 = parent.GetComponentsInChildren<FloatListGameFlag>(true);
			
			foreach (var child in children1) {
				child.value = 0;
				child.Save();
			}
			
			foreach (var child in children2) {
				child.value = string.Empty;
				child.Save();
			}
			
			foreach (var child in children3) {
				child.value = false;
				child.Save();
			}
			
			foreach (var child in children4) {
				child.value = 0;
				child.Save();
			}
			
			foreach (var child in children5) {
				child.value = Vector2.zero;
				child.Save();
			}
			
			foreach (var child in children6) {
				child.floatList = new List<float>(0);
				child.Save();
			}
		}
	}

	public override void NameGameobject()
	{
		base.NameGameobject();

		string pent;
		if (parent == null)
			pent = "Null";
		else
			pent = parent.gameObject.name;

		namingBase.fullName = namingBase.order + "_" + namingBase.prefix + "ResetFlags" + pent + namingBase.uniqueEnding;
		gameObject.name = namingBase.fullName;
	}
}
