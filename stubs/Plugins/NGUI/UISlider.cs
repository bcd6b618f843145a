// Stand-in for the NGUI package (UI widgets): a UISlider keeps its value, clamped to 0..1.
using UnityEngine;

/// <summary>
/// Slider with a value from 0 to 1.
/// </summary>
public class UISlider : MonoBehaviour
{
	[SerializeField]
	float rawValue = 1f;

	/// <summary>
	/// The slider's value, clamped to 0..1.
	/// </summary>
	public float sliderValue
	{
		get { return rawValue; }
		set { rawValue = Mathf.Clamp01(value); }
	}
}
