/*
 * Persists a float list in PlayerPrefs as one key per index plus a _Count key; Load clears the
 * list and rebuilds it in index order.
 */
using UnityEngine;
using System.Collections.Generic;

public class FloatListGameFlag : Persistable{

	public List<float> floatList = new List<float>();

	public override void Save (string savegame)
	{
		
		for(int i = 0; i < floatList.Count; i++)
		{
			PlayerPrefs.SetFloat (savegame + "_FloatList_" + i + "_" + FullName(), floatList[i]);	
		}
		PlayerPrefs.SetInt (savegame + "_FloatList_" + FullName() + "_Count", floatList.Count);
	}
	
	public override void Load (string savegame)
	{
		floatList.Clear();
		
		// Without a saved count Load adds one element, 0.
		int count = PlayerPrefs.GetInt (savegame +  "_FloatList_" + FullName() + "_Count", 1 );
		for(int i = 0; i < count; i++)
		{
			floatList.Add (PlayerPrefs.GetFloat (savegame +  "_FloatList_" + i + "_" + FullName(), 0));
		}
	}

}
