/*
 * Clears Unity PlayerPrefs in one of three modes and restores the stored "Language" string
 * afterwards. All deletes everything, and Keys deletes only the listed keys. AllExcept copies the
 * values of the listed flags into the cached arrays, deletes everything, then writes those values
 * back and saves the flags. Optionally, Load is then called on every Persistable in the scene.
 */
using UnityEngine;


public class ResetPlayerPrefsCommand : Command
{
	public enum ResetMode{ All , Keys, AllExcept }
	public ResetMode resetMode;
	public bool reloadFlagsAfterReset = true;
	public string[] keys;

	public BoolGameFlag[] exceptBools;
	public FloatGameFlag[] exceptFloats;
	public IntGameFlag[] exceptInts;
	public StringGameFlag[] exceptStrings;
	public Vector2GameFlag[] exceptVector2s;
	/// <summary>
	/// These arrays run parallel to the except arrays: entry i holds the value of flag i between
	/// CacheGameflags and ReCacheGameFlags.
	/// </summary>
	bool[] cachedBools;
	float[] cachedFloat;
	int[] cachedInt;
	string[] cachedString;
	Vector2[] cachedVector2;

	
	protected override void Execute( Context context )
	{
		
		base.Execute( context );

		// The language is read before any deletion. A missing key reads as the default value and
		// is then written back, so the key exists after the reset.
		string sLang = PlayerPrefs.GetString("Language");

		switch (resetMode){
			case ResetMode.All: PlayerPrefs.DeleteAll();
				break;
			case ResetMode.Keys:
				
				foreach (string key in keys){
					PlayerPrefs.DeleteKey(key);
				}
				break;
			case ResetMode.AllExcept:
				// The order matters: values are read before DeleteAll, and the flags are set and
				// saved again only after it.
				CacheGameflags();
				PlayerPrefs.DeleteAll();
				ReCacheGameFlags();
				break;
			// A mode outside the enum returns early, which skips both the language restore and the
			// reload.
			default: return;
		}

		PlayerPrefs.SetString("Language",sLang);

		if (reloadFlagsAfterReset){
			// After the reset, Load is called on each Persistable found in the scene.
			Persistable[] persistables = FindSceneObjectsOfType(typeof(Persistable)) as Persistable[];
			foreach (Persistable loadable in persistables){
				loadable.Load();
			}
		}
	}

	/// <summary>
	/// Each cached array is sized to match its except array, and each value is read through Ref, so
	/// index i pairs the same flag in both.
	/// </summary>
	void CacheGameflags(){
		cachedBools = new bool[exceptBools.Length];
		cachedFloat = new float[exceptFloats.Length];
		cachedInt = new int[exceptInts.Length];
		cachedString = new string[exceptStrings.Length];
		cachedVector2 = new Vector2[exceptVector2s.Length];

		for (int i = 0; i < exceptBools.Length; i++) {
			cachedBools[i] = exceptBools[i].Ref().value;
		}

		for (int i = 0; i < exceptFloats.Length; i++) {
			cachedFloat[i] = exceptFloats[i].Ref().value;
		}

		for (int i = 0; i < exceptInts.Length; i++) {
			cachedInt[i] = exceptInts[i].Ref().value;
		}

		for (int i = 0; i < exceptStrings.Length; i++) {
			cachedString[i] = exceptStrings[i].Ref().value;
		}

		for (int i = 0; i < exceptVector2s.Length; i++) {
			cachedVector2[i] = exceptVector2s[i].Ref().value;
		}
	}

	/// <summary>
	/// Writes the cached values back by the same index as CacheGameflags and saves each flag. It
	/// needs CacheGameflags to have run first; before that the cached arrays are null.
	/// </summary>
	void ReCacheGameFlags(){
		for (int i = 0; i < exceptBools.Length; i++) {
			BoolGameFlag flag = exceptBools[i].Ref();
			flag.value =  cachedBools[i];
			flag.Save();
		}
		
		for (int i = 0; i < exceptFloats.Length; i++) {
			FloatGameFlag flag = exceptFloats[i].Ref();
			flag.value =  cachedFloat[i];
			flag.Save();
		}
		
		for (int i = 0; i < exceptInts.Length; i++) {
			IntGameFlag flag = exceptInts[i].Ref();
			flag.value = cachedInt[i];
			flag.Save();
		}
		
		for (int i = 0; i < exceptStrings.Length; i++) {
			StringGameFlag flag = exceptStrings[i].Ref();
			flag.value = cachedString[i];
			flag.Save();
		}

		for (int i = 0; i < exceptVector2s.Length; i++) {
			Vector2GameFlag flag = exceptVector2s[i].Ref();
			flag.value = cachedVector2[i];
			flag.Save();
		}
	}

	public override void NameGameobject()
	{
		base.NameGameobject();

		namingBase.fullName = namingBase.order + "_" + namingBase.prefix + "ResetPlayerPrefs" + namingBase.uniqueEnding;
		gameObject.name = namingBase.fullName;	
	}
}
