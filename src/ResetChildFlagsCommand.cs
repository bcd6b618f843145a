/*
 * Resets every game flag found under a parent object to an empty value and saves each one. The six
 * flag types are collected first, then cleared type by type: numbers to zero, strings to empty,
 * bools to false, vectors to zero and float lists to a new empty list.
 */
using System.Collections.Generic;
using UnityEngine;


public class ResetChildFlagsCommand : Command
{
	
	public GameObject parent;
	
	protected override void Execute( Context context )
	{
		
		base.Execute( context );

		if (parent)
		{
			// The true argument includes components on inactive children. GetComponentsInChildren
			// also searches the parent object itself.
			IntGameFlag[] intFlags = parent.GetComponentsInChildren<IntGameFlag>(true);
			StringGameFlag[] stringFlags = parent.GetComponentsInChildren<StringGameFlag>(true);
			BoolGameFlag[] boolFlags = parent.GetComponentsInChildren<BoolGameFlag>(true);
			FloatGameFlag[] floatFlags = parent.GetComponentsInChildren<FloatGameFlag>(true);
			Vector2GameFlag[] vector2Flags = parent.GetComponentsInChildren<Vector2GameFlag>(true);
			FloatListGameFlag[] floatListFlags = parent.GetComponentsInChildren<FloatListGameFlag>(true);
			
			foreach (var child in intFlags) {
				child.value = 0;
				child.Save();
			}
			
			foreach (var child in stringFlags) {
				child.value = string.Empty;
				child.Save();
			}
			
			foreach (var child in boolFlags) {
				child.value = false;
				child.Save();
			}
			
			foreach (var child in floatFlags) {
				child.value = 0;
				child.Save();
			}
			
			foreach (var child in vector2Flags) {
				child.value = Vector2.zero;
				child.Save();
			}
			
			foreach (var child in floatListFlags) {
				// A fresh list replaces the old one instead of clearing it. Another flag that
				// shares the old list, as CopyFloatListCommand can set up, therefore keeps its
				// numbers.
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
