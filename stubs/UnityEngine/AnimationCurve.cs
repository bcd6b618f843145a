// Stand-in for the Unity engine (UnityEngine): AnimationCurve, evaluated as the engine does (cubic Hermite
// between keys, clamped outside them).
using System;

namespace UnityEngine
{
	/// <summary>A curve of keys (time, value, tangents).</summary>
	public sealed class AnimationCurve
	{
		struct Key
		{
			public float time;
			public float value;
			public float inTangent;
			public float outTangent;

			public Key(float time, float value, float inTangent, float outTangent)
			{
				this.time = time;
				this.value = value;
				this.inTangent = inTangent;
				this.outTangent = outTangent;
			}
		}

		Key[] keys;

		AnimationCurve(Key[] keys)
		{
			this.keys = keys;
		}

		/// <summary>A straight line from (timeStart, valueStart) to (timeEnd, valueEnd).</summary>
		public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
		{
			float slope = (valueEnd - valueStart) / (timeEnd - timeStart);
			return new AnimationCurve(new[] { new Key(timeStart, valueStart, 0f, slope), new Key(timeEnd, valueEnd, slope, 0f) });
		}

		/// <summary>The curve's value at time; before the first key the first value, after the last the last.</summary>
		public float Evaluate(float time)
		{
			if (keys.Length == 0)
				return 0f;
			if (time <= keys[0].time)
				return keys[0].value;
			Key last = keys[keys.Length - 1];
			if (time >= last.time)
				return last.value;
			int i = 0;
			while (time >= keys[i + 1].time)
				i++;
			Key lhs = keys[i];
			Key rhs = keys[i + 1];
			float dx = rhs.time - lhs.time;
			float t = 0f;
			float m0 = 0f;
			float m1 = 0f;
			if (dx != 0f)
			{
				t = (time - lhs.time) / dx;
				m0 = lhs.outTangent * dx;
				m1 = rhs.inTangent * dx;
			}
			float t2 = t * t;
			float t3 = t2 * t;
			float a = 2f * t3 - 3f * t2 + 1f;
			float b = t3 - 2f * t2 + t;
			float c = t3 - t2;
			float d = -2f * t3 + 3f * t2;
			return a * lhs.value + b * m0 + c * m1 + d * rhs.value;
		}
	}
}
