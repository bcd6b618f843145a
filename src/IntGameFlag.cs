/*
 * Stores an integer in PlayerPrefs under savegame_Int_ plus the full name, and loads defaultValue
 * when the key is absent.
 */
using UnityEngine;
 
public class IntGameFlag : Persistable
{
	public int value = 0;
	public int defaultValue;

	public override void Save(string savegame)
	{
		PlayerPrefs.SetInt(savegame+"_Int_"+FullName(), value);
	}

	public override void Load(string savegame)
	{
		value = PlayerPrefs.GetInt(savegame+"_Int_"+FullName(), defaultValue);
	}
}
