// Stand-in for the NGUI package (UI widgets): a UIFilledSprite keeps how much of it is filled
// (0..1), in which direction and whether the fill is inverted.
using UnityEngine;

/// <summary>
/// Sprite drawn only in part, as a fill bar or a radial fill.
/// </summary>
public class UIFilledSprite : UISprite
{
	public enum FillDirection
	{
		Horizontal,
		Vertical,
		Radial90,
		Radial180,
		Radial360,
	}

	[SerializeField]
	FillDirection mFillDirection = FillDirection.Radial360;
	[SerializeField]
	float mFillAmount = 1f;
	[SerializeField]
	bool mInvert = false;

	/// <summary>
	/// Direction in which the sprite fills.
	/// </summary>
	public FillDirection fillDirection
	{
		get { return mFillDirection; }
		set { mFillDirection = value; }
	}

	/// <summary>
	/// Filled part of the sprite, clamped to 0..1.
	/// </summary>
	public float fillAmount
	{
		get { return mFillAmount; }
		set { mFillAmount = Mathf.Clamp01(value); }
	}

	/// <summary>
	/// Fills from the other end.
	/// </summary>
	public bool invert
	{
		get { return mInvert; }
		set { mInvert = value; }
	}
}
