// Stand-in for the NGUI package (UI widgets): Localization reads one key/value file per language
// from Resources (lines "key = value"), Get returns the current language's text, and a language
// change is broadcast as OnLocalize to every active object.
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Texts of the current language, by key.
/// </summary>
public class Localization : MonoBehaviour
{
	static Localization mInstance;

	/// <summary>
	/// Names of the languages, each the Resources path of its text file; the first is the starting
	/// language when PlayerPrefs "Language" holds none.
	/// </summary>
	public string[] languages = { "DE", "EN" };

	string mLanguage;
	Dictionary<string, string> mDictionary = new Dictionary<string, string>();

	/// <summary>
	/// The scene's Localization; one is made (and kept across levels) on first use if none exists.
	/// </summary>
	public static Localization instance
	{
		get
		{
			if (mInstance == null)
			{
				mInstance = FindObjectOfType(typeof(Localization)) as Localization;
				if (mInstance == null)
				{
					GameObject go = new GameObject("_Localization");
					mInstance = go.AddComponent<Localization>();
				}
			}
			return mInstance;
		}
	}

	/// <summary>
	/// The latest Localization to wake is the instance; it is kept across levels.
	/// </summary>
	void Awake()
	{
		mInstance = this;
		DontDestroyOnLoad(gameObject);
	}

	/// <summary>
	/// The current language. Setting it loads that language's file, stores the name in PlayerPrefs
	/// "Language" and sends OnLocalize(this) to every active object.
	/// </summary>
	public string currentLanguage
	{
		get
		{
			LoadStartingLanguage();
			return mLanguage;
		}
		set
		{
			if (mLanguage == value)
				return;
			Load(value);
			PlayerPrefs.SetString("Language", value);

			foreach (Transform t in FindObjectsOfType(typeof(Transform)))
			{
				if (t.parent == null)
					t.BroadcastMessage("OnLocalize", this, SendMessageOptions.DontRequireReceiver);
			}
		}
	}

	/// <summary>
	/// The text of the key in the current language, or the key itself when the language has none.
	/// </summary>
	public string Get(string key)
	{
		LoadStartingLanguage();
		string val;
		if (!string.IsNullOrEmpty(key) && mDictionary.TryGetValue(key, out val))
			return val;
		return key;
	}

	/// <summary>
	/// On first use, loads PlayerPrefs "Language", or else the first of languages.
	/// </summary>
	void LoadStartingLanguage()
	{
		if (mLanguage != null)
			return;
		string start = PlayerPrefs.GetString("Language", string.Empty);
		if (string.IsNullOrEmpty(start) && languages != null && languages.Length > 0)
			start = languages[0];
		Load(start ?? string.Empty);
	}

	/// <summary>
	/// Makes a language current and reads its lines "key = value" (blank lines and lines starting
	/// with // skipped, \n in a value read as a line break). A language without a file has no texts.
	/// </summary>
	void Load(string language)
	{
		mLanguage = language;
		mDictionary.Clear();
		if (string.IsNullOrEmpty(language))
			return;

		TextAsset asset = Resources.Load(language) as TextAsset;
		if (asset == null)
		{
			Debug.LogWarning("Localization: no file for language " + language);
			return;
		}

		foreach (string rawLine in asset.text.Split('\n'))
		{
			string line = rawLine.Trim();
			if (line.Length == 0 || line.StartsWith("//"))
				continue;
			int split = line.IndexOf('=');
			if (split < 0)
				continue;
			string key = line.Substring(0, split).Trim();
			string val = line.Substring(split + 1).Trim().Replace("\\n", "\n");
			mDictionary[key] = val;
		}
	}
}
