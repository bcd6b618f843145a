// Stand-in for the Unity engine (UnityEngine): Random. Deterministic: a fixed seed at start, so runs repeat.
using System;

namespace UnityEngine
{
	/// <summary>Random numbers, as the engine's Random API (not its generator).</summary>
	public sealed class Random
	{
		const int StartSeed = 0;

		static int seedValue = StartSeed;
		static System.Random generator = new System.Random(StartSeed);

		/// <summary>Setting the seed starts the sequence again from that seed.</summary>
		public static int seed
		{
			get { return seedValue; }
			set
			{
				seedValue = value;
				generator = new System.Random(value);
			}
		}

		/// <summary>A number in [0, 1], both ends included.</summary>
		public static float value
		{
			get { return generator.Next(0x800000) / (float)0x7FFFFF; }
		}

		/// <summary>A number between min and max, both included.</summary>
		public static float Range(float min, float max)
		{
			float t = value;
			return t * max + (1f - t) * min;
		}

		/// <summary>An integer from min (included) to max (excluded); min when they are equal.
		/// When max &lt; min, the result is in (max, min].</summary>
		public static int Range(int min, int max)
		{
			if (min < max)
				return (int)(min + (long)(generator.NextDouble() * ((long)max - min)));
			if (min > max)
				return (int)(min - (long)(generator.NextDouble() * ((long)min - max)));
			return min;
		}

		/// <summary>The old name of Range(float, float).</summary>
		[Obsolete("Use Random.Range instead")]
		public static float RandomRange(float min, float max)
		{
			return Range(min, max);
		}
	}
}
