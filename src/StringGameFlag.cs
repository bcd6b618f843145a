/*
 * Stores a string in PlayerPrefs under savegame_String_ plus the full name, and loads an empty
 * string when the key is absent.
 */
using UnityEngine;

public class StringGameFlag : Persistable 
{
	public string value;

	public override void Save(string savegame)
	{
		PlayerPrefs.SetString(savegame+"_String_"+FullName(), value);
	}

	public override void Load(string savegame)
	{
		value = PlayerPrefs.GetString(savegame+"_String_"+FullName(), string.Empty);
	}
}
