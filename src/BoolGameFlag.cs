/*
 * Persists one bool in PlayerPrefs as the text True or False under savegame + "_Bool_" +
 * FullName().
 */
using UnityEngine;

public class BoolGameFlag : Persistable 
{
	public bool value;
	
	public override void Save (string savegame)
	{
		PlayerPrefs.SetString (savegame + "_Bool_" + FullName(), value.ToString());
	}

	public override void Load (string savegame)
	{
		string temp = PlayerPrefs.GetString (savegame + "_Bool_" + FullName(), "False");

		// Any stored text other than True or False leaves value unchanged.
		if(temp == "True") {
			value = true;
		}
		if(temp == "False") {
			value = false;
		}


	}




}
