// Stand-in for the NGUI package (UI widgets): a UITexture keeps the texture it shows.
using UnityEngine;

/// <summary>
/// Widget that shows a whole texture.
/// </summary>
public class UITexture : UIWidget
{
	[SerializeField]
	Texture mTexture;

	/// <summary>
	/// Texture shown.
	/// </summary>
	public Texture mainTexture
	{
		get { return mTexture; }
		set { mTexture = value; }
	}
}
