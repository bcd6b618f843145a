using UnityEngine;

/// <summary>
/// A value drawn at random from its range each time it is asked for, such as the time until the
/// next blink.
/// </summary>
[System.Serializable]
public class StochasticProperty : Range
{
	public StochasticProperty(float min, float max) : base(min, max)
	{
	}

	public float GetValue()
	{
		return CalcRandom();
	}
}
