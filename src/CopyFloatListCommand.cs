/*
 * Copies the numbers of one float list flag into another and saves the target. With excludeZero
 * set, the copy merges element by element, and a zero in the source leaves the target's entry as
 * it was. With it cleared, the target takes over the source's list object itself.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


public class CopyFloatListCommand : Command
{
	public FloatListGameFlag copyList;
	public FloatListGameFlag overrideList;
	public bool excludeZero = true;
	
	protected override void Execute( Context context )
	{
		
		base.Execute( context );

		FloatListGameFlag source = copyList.Ref();
		FloatListGameFlag target = overrideList.Ref();

		if (source && target)
		{
			if (excludeZero)
			{
				
				// The target is padded with zeros up to the source's length so the indexed writes
				// below stay in range; a longer target keeps its extra tail. For example, target
				// [5, 6] and source [0, 2, 3] end as [5, 2, 3].
				if (target.floatList.Count < source.floatList.Count)
				{
					target.floatList.AddRange(new float[source.floatList.Count - target.floatList.Count]);
				}

				for (int i = 0; i < source.floatList.Count; i++) {
					if (source.floatList[i] != 0)
						target.floatList[i] = source.floatList[i];
				}
				
				target.Save();
			}else{
				
				// This assigns the same list reference, so later changes made through either flag
				// show up in both.
				target.floatList = source.floatList;
				
				target.Save();
			}
		}
	}

	public override void NameGameobject()
	{
		base.NameGameobject();

		string copy;
		if (copyList == null)
			copy = "Null";
		else
			copy = copyList.gameObject.name;

		namingBase.fullName = namingBase.order + "_" + namingBase.prefix + "Copy" + copy + namingBase.uniqueEnding;
		gameObject.name = namingBase.fullName;
	}
}
