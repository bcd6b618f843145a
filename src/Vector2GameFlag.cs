/*
 * Saves a Vector2 as two PlayerPrefs floats with X and Y keys under the save name and full name. A
 * missing component loads as 0.
 */
using UnityEngine;

public class Vector2GameFlag : Persistable 
{
	public Vector2 value;

	public Vector2GameFlag()
	{
	}

	public override void Save(string savegame)
	{
		PlayerPrefs.SetFloat(savegame+"_Vector2X_"+FullName(), value.x);
		PlayerPrefs.SetFloat(savegame+"_Vector2Y_"+FullName(), value.y);
	}

	public override void Load(string savegame)
	{
		var x = PlayerPrefs.GetFloat(savegame+"_Vector2X_"+FullName(), 0);
		var y = PlayerPrefs.GetFloat(savegame+"_Vector2Y_"+FullName(), 0);
		value = new Vector2(x, y);
	}
}
