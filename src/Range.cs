/*
 * Holds a float interval from..to, which by default is the whole float range, and clamps,
 * normalizes, rescales or samples values against it. Mapping from another range normalizes the
 * value inside the source range and then scales it into this one.
 */
using UnityEngine;

/// <summary>
/// Class for handling Variables which need a simple lower / uppper limit
/// </summary>
[System.Serializable]
public class Range
{
    public float from = float.MinValue;
    public float to = float.MaxValue;

    public Range() { }

    public Range(float from, float to)
    {
        this.from = from;
        this.to = to;
    }

    public static Range RANGE01 = new Range(0.0f, 1.0f);  // 0..1
    public static Range RANGE11 = new Range(-1.0f, 1.0f);  // -1..1

    public float Size()
    {
        return to - from;
    }

    public float AdjustValue(float value)
    {
        return (value < from) ? from : ((value > to) ? to : value);
    }
    /// <summary>
    /// Clamps the vector's length while keeping its direction; a zero vector stays zero.
    /// </summary>
    public Vector3 AdjustValue(Vector3 value)
    {
        float mag = AdjustValue(value.magnitude);
        return value.normalized * mag;
    }

    /// <summary>
    /// The result is limited to 0..1, and an interval of zero width returns 1 instead of dividing
    /// by zero.
    /// </summary>
    public float NormalizedValue(float value)
    {
        if (Mathf.Abs(to - from) <= float.Epsilon) return 1;
        float v = (value - from) / (to - from);
        return (v < 0 ? 0 : (v > 1.0f ? 1.0f : v));
    }

    public float NormalizedValueWithoutLimit(float value)
    {
        return (value - from) / (to - from);
    }

    /// <summary>
    /// Clamps into sourceRange, then maps proportionally: with source 0..10 and this range -1..1,
    /// 15 clamps to 10, normalizes to 1 and gives 1 * 2 + -1 = 1.
    /// </summary>
    public float AdjustValue(float value, Range sourceRange)
    {
        float v = sourceRange.AdjustValue(value);
        return sourceRange.NormalizedValue(v) * Size() + from;
    }

    public float AdjustValueWithoutLimit(float value, Range sourceRange)
    {
        return sourceRange.NormalizedValueWithoutLimit(value) * Size() + from;
    }

    public float CalcRandom()
    {
        return UnityEngine.Random.Range(from, to);
    }
}
