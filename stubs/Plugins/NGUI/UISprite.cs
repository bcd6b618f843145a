// Stand-in for the NGUI package (UI widgets): a UISprite keeps the name of the sprite it shows.
using UnityEngine;

/// <summary>
/// Widget that shows one sprite of an atlas, chosen by name.
/// </summary>
public class UISprite : UIWidget
{
	[SerializeField]
	string mSpriteName = string.Empty;

	/// <summary>
	/// Name of the sprite shown.
	/// </summary>
	public string spriteName
	{
		get { return mSpriteName; }
		set { mSpriteName = value; }
	}
}
