using System;
using System.Collections.Generic;
using UnityEngine;
using System.Collections.Generic;


public class CopyFloatListCommand : Command
{
	public FloatListGameFlag copyList;
	public FloatListGameFlag overrideList;
	public bool excludeZero = true;
	
	protected override void Execute( Context context )
	{
		
		base.Execute( context );

		FloatListGameFlag cop = copyList.Ref();
		FloatListGameFlag _ov = overrideList.Ref();

		if (cop && _ov)
		{
			// With excludeZero, the target is padded with zeros up to the source length. Then only
			// nonzero source entries overwrite it. For example, source {0, 5} onto {3} gives {3,
			// 5}.
			if (excludeZero)
			{
				
				if (_ov.floatList.Count < cop.floatList.Count)
				{
					_ov.floatList.AddRange(new float[cop.floatList.Count - _ov.floatList.Count]);
				}

				for (int i = 0; i < cop.floatList.Count; i++) {
					if (cop.floatList[i] != 0)
						_ov.floatList[i] = cop.floatList[i];
				}
				
				_ov.Save();
			}else{
				
				// Without excludeZero, both flags share one list instance, so later edits to
				// either show in both.
				_ov.floatList = cop.floatList;
				
				_ov.Save();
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
