// Stand-in for the NGUI package (UI widgets): a UILocalize puts the current language's text of its
// key into the label (or the sprite name) on its object, at start, on enable and when the
// language changes.
using UnityEngine;

/// <summary>
/// Localizes the widget on its object.
/// </summary>
public class UILocalize : MonoBehaviour
{
	/// <summary>
	/// Localization key; when empty, the label's text is taken as the key.
	/// </summary>
	public string key;

	string mLanguage;
	bool mStarted;

	/// <summary>
	/// Sent by Localization when the language changes.
	/// </summary>
	void OnLocalize(Localization loc)
	{
		if (mLanguage != loc.currentLanguage)
			Localize();
	}

	void OnEnable()
	{
		// Before Start, Start does the first localization.
		if (mStarted)
			Localize();
	}

	void Start()
	{
		mStarted = true;
		Localize();
	}

	/// <summary>
	/// Puts Localization.instance.Get(key) into the label on this object, or else into the sprite's
	/// name; with no key, the widget's name is looked up.
	/// </summary>
	public void Localize()
	{
		Localization loc = Localization.instance;
		UIWidget w = GetComponent<UIWidget>();
		UILabel lbl = w as UILabel;
		UISprite sp = w as UISprite;

		if (string.IsNullOrEmpty(mLanguage) && string.IsNullOrEmpty(key) && lbl != null)
			key = lbl.text;

		string val = string.IsNullOrEmpty(key) ? loc.Get(w != null ? w.name : name) : loc.Get(key);

		if (lbl != null)
		{
			lbl.text = val;
		}
		else if (sp != null)
		{
			sp.spriteName = val;
			sp.MakePixelPerfect();
		}
		mLanguage = loc.currentLanguage;
	}
}
