using UnityEngine;

/// <summary>
/// Game speed: sets Time.timeScale within range, pauses and resumes, and shows the speed in its
/// label as "2x" ("0x" while paused).
/// </summary>
public class TimeScaleController : RTComponent
{
	public Range range = new Range(0.5f, 4.0f);
	public UILabel label;
	public bool paused;

	[System.NonSerialized]
	private float scaleBeforePause = 1.0f;

	/// <summary>
	/// Pausing a paused game resumes it at the speed it had before.
	/// </summary>
	public void Pause()
	{
		paused = !paused;
		if (paused)
		{
			scaleBeforePause = Time.timeScale;
			Time.timeScale = 0.0f;
		}
		else
		{
			Time.timeScale = scaleBeforePause;
		}
		UpdateLabelText();
	}

	/// <summary>
	/// A new speed also ends a pause. With the range 0.5..4, 8 gives 4.
	/// </summary>
	public void SetTimeScaleClipped(float scale)
	{
		paused = false;
		Time.timeScale = range.AdjustValue(scale);
		UpdateLabelText();
	}

	public void UpdateLabelText()
	{
		if (label)
			label.text = Time.timeScale + "x";
	}
}
