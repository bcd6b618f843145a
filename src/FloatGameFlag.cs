/*
 * Persists one float in PlayerPrefs under savegame + "_Float_" + FullName(); a missing key loads
 * as 0.
 */
using UnityEngine;

public class FloatGameFlag : Persistable{

	public float value;
	public override void Save (string savegame)
	{
		PlayerPrefs.SetFloat (savegame + "_Float_" + FullName(), value);
	}
	
	public override void Load (string savegame)
	{
		value = PlayerPrefs.GetFloat (savegame + "_Float_" + FullName(), 0);
	}
}
