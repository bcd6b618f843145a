// Stand-in for the NGUI package (UI widgets): a UILabel keeps its text and reports the size of
// that text in lines (no font: each character is counted half a line wide).
using UnityEngine;

/// <summary>
/// Text widget.
/// </summary>
public class UILabel : UIWidget
{
	/// <summary>
	/// Width of one character relative to the height of a line, as no font is loaded.
	/// </summary>
	const float characterWidth = 0.5f;

	[SerializeField]
	string mText = string.Empty;

	/// <summary>
	/// Switches the label's text animation on or off.
	/// </summary>
	public bool animationOn;

	/// <summary>
	/// The text shown.
	/// </summary>
	public string text
	{
		get { return mText; }
		set { mText = value; }
	}

	/// <summary>
	/// Size of the printed text before the label's scale: x is the longest line, y the number of
	/// lines (at least one), in line heights.
	/// </summary>
	public override Vector2 relativeSize
	{
		get
		{
			string[] lines = (mText ?? string.Empty).Split('\n');
			int longest = 0;
			foreach (string line in lines)
			{
				if (line.Length > longest)
					longest = line.Length;
			}
			return new Vector2(longest * characterWidth, lines.Length);
		}
	}
}
