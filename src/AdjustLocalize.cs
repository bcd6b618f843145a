/*
 * Each time it is enabled, copies keys[i] into localize[i]; null localizers and entries beyond the
 * keys array are skipped.
 */
using UnityEngine;

public class AdjustLocalize : RTBase
{
	public UILocalize[] localize;
	public string[] keys;
	
	void OnEnable ()
	{
		for (int i = 0; i < localize.Length;i++)
		{
			if(i < keys.Length && localize[i] != null)
				localize[i].key = keys[i];
		}
	}
}
