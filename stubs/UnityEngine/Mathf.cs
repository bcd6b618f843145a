// Stand-in for the Unity engine (UnityEngine): Mathf, the float maths helpers of Unity 4.
using System;

namespace UnityEngine
{
	/// <summary>Float maths as the engine defines it.</summary>
	public struct Mathf
	{
		public const float PI = 3.14159274f;
		public const float Infinity = float.PositiveInfinity;
		public const float Deg2Rad = 0.0174532924f;
		public const float Rad2Deg = 57.29578f;

		public static float Sin(float f) { return (float)Math.Sin(f); }
		public static float Cos(float f) { return (float)Math.Cos(f); }
		public static float Tan(float f) { return (float)Math.Tan(f); }
		public static float Acos(float f) { return (float)Math.Acos(f); }
		public static float Sqrt(float f) { return (float)Math.Sqrt(f); }
		public static float Abs(float f) { return Math.Abs(f); }
		public static float Floor(float f) { return (float)Math.Floor(f); }
		public static int FloorToInt(float f) { return (int)Math.Floor(f); }
		public static int CeilToInt(float f) { return (int)Math.Ceiling(f); }

		/// <summary>Rounds to the nearest integer; halves go to the even one.</summary>
		public static float Round(float f) { return (float)Math.Round(f); }
		public static int RoundToInt(float f) { return (int)Math.Round(f); }

		/// <summary>1 for zero and positive values, -1 for negative ones.</summary>
		public static float Sign(float f) { return f >= 0f ? 1f : -1f; }

		public static float Min(float a, float b) { return a < b ? a : b; }
		public static int Min(int a, int b) { return a < b ? a : b; }
		public static float Max(float a, float b) { return a > b ? a : b; }
		public static int Max(int a, int b) { return a > b ? a : b; }

		/// <summary>The largest value; 0 when there are none.</summary>
		public static float Max(params float[] values)
		{
			if (values.Length == 0)
				return 0f;
			float max = values[0];
			for (int i = 1; i < values.Length; i++)
			{
				if (values[i] > max)
					max = values[i];
			}
			return max;
		}

		public static float Clamp(float value, float min, float max)
		{
			if (value < min)
				value = min;
			else if (value > max)
				value = max;
			return value;
		}

		public static int Clamp(int value, int min, int max)
		{
			if (value < min)
				value = min;
			else if (value > max)
				value = max;
			return value;
		}

		public static float Clamp01(float value)
		{
			if (value < 0f)
				return 0f;
			if (value > 1f)
				return 1f;
			return value;
		}

		/// <summary>Interpolates between from and to; t is clamped to [0, 1].</summary>
		public static float Lerp(float from, float to, float t)
		{
			return from + (to - from) * Clamp01(t);
		}

		/// <summary>True when a and b differ by less than a millionth of the larger (or by a tiny absolute amount).</summary>
		public static bool Approximately(float a, float b)
		{
			return Abs(b - a) < Max(1E-06f * Max(Abs(a), Abs(b)), 1.121039E-44f);
		}

		/// <summary>The smallest power of two not below value (0 for 0).</summary>
		public static int NextPowerOfTwo(int value)
		{
			uint v = (uint)value - 1;
			v |= v >> 16;
			v |= v >> 8;
			v |= v >> 4;
			v |= v >> 2;
			v |= v >> 1;
			return (int)(v + 1);
		}

		/// <summary>
		/// 2-D Perlin noise (Ken Perlin's improved noise in the plane z = 0), mapped as the engine does to about
		/// [0, 1]: the values may lie slightly outside. Integer points give 0.4652731.
		/// </summary>
		public static float PerlinNoise(float x, float y)
		{
			return (Noise(x, y) + 0.69f) / (0.793f + 0.69f);
		}

		static float Noise(float x, float y)
		{
			float fx = (float)Math.Floor(x);
			float fy = (float)Math.Floor(y);
			int X = (int)fx & 255;
			int Y = (int)fy & 255;
			x -= fx;
			y -= fy;
			float u = Fade(x);
			float v = Fade(y);
			int A = Permutation[X] + Y;
			int AA = Permutation[A];
			int AB = Permutation[A + 1];
			int B = Permutation[X + 1] + Y;
			int BA = Permutation[B];
			int BB = Permutation[B + 1];
			return NoiseLerp(v,
				NoiseLerp(u, Grad(Permutation[AA], x, y), Grad(Permutation[BA], x - 1f, y)),
				NoiseLerp(u, Grad(Permutation[AB], x, y - 1f), Grad(Permutation[BB], x - 1f, y - 1f)));
		}

		static float Fade(float t) { return t * t * t * (t * (t * 6f - 15f) + 10f); }

		static float NoiseLerp(float t, float a, float b) { return a + t * (b - a); }

		static float Grad(int hash, float x, float y)
		{
			int h = hash & 15;
			float u = h < 8 ? x : y;
			float v = h < 4 ? y : (h == 12 || h == 14 ? x : 0f);
			return ((h & 1) == 0 ? u : -u) + ((h & 2) == 0 ? v : -v);
		}

		static readonly int[] Permutation = MakePermutation();

		static int[] MakePermutation()
		{
			int[] p =
			{
				151, 160, 137, 91, 90, 15, 131, 13, 201, 95, 96, 53, 194, 233, 7, 225, 140, 36, 103, 30, 69, 142, 8, 99, 37, 240, 21, 10, 23,
				190, 6, 148, 247, 120, 234, 75, 0, 26, 197, 62, 94, 252, 219, 203, 117, 35, 11, 32, 57, 177, 33, 88, 237, 149, 56, 87, 174,
				20, 125, 136, 171, 168, 68, 175, 74, 165, 71, 134, 139, 48, 27, 166, 77, 146, 158, 231, 83, 111, 229, 122, 60, 211, 133,
				230, 220, 105, 92, 41, 55, 46, 245, 40, 244, 102, 143, 54, 65, 25, 63, 161, 1, 216, 80, 73, 209, 76, 132, 187, 208, 89, 18,
				169, 200, 196, 135, 130, 116, 188, 159, 86, 164, 100, 109, 198, 173, 186, 3, 64, 52, 217, 226, 250, 124, 123, 5, 202, 38,
				147, 118, 126, 255, 82, 85, 212, 207, 206, 59, 227, 47, 16, 58, 17, 182, 189, 28, 42, 223, 183, 170, 213, 119, 248, 152, 2,
				44, 154, 163, 70, 221, 153, 101, 155, 167, 43, 172, 9, 129, 22, 39, 253, 19, 98, 108, 110, 79, 113, 224, 232, 178, 185, 112,
				104, 218, 246, 97, 228, 251, 34, 242, 193, 238, 210, 144, 12, 191, 179, 162, 241, 81, 51, 145, 235, 249, 14, 239, 107, 49,
				192, 214, 31, 181, 199, 106, 157, 184, 84, 204, 176, 115, 121, 50, 45, 127, 4, 150, 254, 138, 236, 205, 93, 222, 114, 67,
				29, 24, 72, 243, 141, 128, 195, 78, 66, 215, 61, 156, 180,
			};
			int[] result = new int[512];
			for (int i = 0; i < 512; i++)
				result[i] = p[i & 255];
			return result;
		}
	}
}
