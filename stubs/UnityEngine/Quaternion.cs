// Stand-in for the Unity engine (UnityEngine): Quaternion, as Unity 4 defines it (left-handed, degrees,
// Euler order Z, then X, then Y).
using System;

namespace UnityEngine
{
	/// <summary>A rotation.</summary>
	public struct Quaternion
	{
		public float x;
		public float y;
		public float z;
		public float w;

		public Quaternion(float x, float y, float z, float w)
		{
			this.x = x;
			this.y = y;
			this.z = z;
			this.w = w;
		}

		public static Quaternion identity { get { return new Quaternion(0f, 0f, 0f, 1f); } }

		/// <summary>The rotation as Euler angles in degrees, each in [0, 360).</summary>
		public Vector3 eulerAngles
		{
			get { return ToEulerRad(this) * Mathf.Rad2Deg; }
			set { this = Euler(value); }
		}

		public static float Dot(Quaternion a, Quaternion b)
		{
			return a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w;
		}

		/// <summary>The angle in degrees between two rotations.</summary>
		public static float Angle(Quaternion a, Quaternion b)
		{
			return Mathf.Acos(Mathf.Min(Mathf.Abs(Dot(a, b)), 1f)) * 2f * Mathf.Rad2Deg;
		}

		/// <summary>Rotation by z degrees around z, then x around x, then y around y.</summary>
		public static Quaternion Euler(float x, float y, float z)
		{
			return FromEulerRad(new Vector3(x, y, z) * Mathf.Deg2Rad);
		}

		public static Quaternion Euler(Vector3 euler)
		{
			return FromEulerRad(euler * Mathf.Deg2Rad);
		}

		/// <summary>Rotation of angle degrees around axis.</summary>
		public static Quaternion AngleAxis(float angle, Vector3 axis)
		{
			float length = axis.magnitude;
			if (length <= 1E-06f)
				return identity;
			float half = angle * Mathf.Deg2Rad * 0.5f;
			float s = (float)Math.Sin(half) / length;
			return new Quaternion(axis.x * s, axis.y * s, axis.z * s, (float)Math.Cos(half));
		}

		/// <summary>The rotation that turns fromDirection onto toDirection along the shortest arc.</summary>
		public static Quaternion FromToRotation(Vector3 fromDirection, Vector3 toDirection)
		{
			float fromLength = fromDirection.magnitude;
			float toLength = toDirection.magnitude;
			if (fromLength < Vector3.kEpsilon || toLength < Vector3.kEpsilon)
				return identity;
			return FromMatrix(FromToMatrix(fromDirection / fromLength, toDirection / toLength));
		}

		public static Quaternion LookRotation(Vector3 forward)
		{
			return LookRotation(forward, Vector3.up);
		}

		/// <summary>The rotation whose z axis is forward and whose y axis lies in the plane of forward and upwards.</summary>
		public static Quaternion LookRotation(Vector3 forward, Vector3 upwards)
		{
			float length = forward.magnitude;
			// A zero-length forward gives identity here and logs nothing, unlike Unity, which also
			// logs a message that the look rotation viewing vector is zero.
			if (length < Vector3.kEpsilon)
				return identity;
			Vector3 zAxis = forward / length;
			Vector3 xAxis = Vector3.Cross(upwards, zAxis);
			float xLength = xAxis.magnitude;
			if (xLength >= Vector3.kEpsilon)
			{
				xAxis /= xLength;
				Vector3 yAxis = Vector3.Cross(zAxis, xAxis);
				if (Math.Abs(yAxis.sqrMagnitude - 1f) <= 1E-06f)
				{
					float[,] m =
					{
						{ xAxis.x, yAxis.x, zAxis.x },
						{ xAxis.y, yAxis.y, zAxis.y },
						{ xAxis.z, yAxis.z, zAxis.z },
					};
					return FromMatrix(m);
				}
			}
			// forward is parallel to upwards: as the engine, turn z onto forward along the shortest arc.
			return FromMatrix(FromToMatrix(Vector3.forward, zAxis));
		}

		/// <summary>The inverse of a unit rotation (its conjugate).</summary>
		public static Quaternion Inverse(Quaternion rotation)
		{
			return new Quaternion(-rotation.x, -rotation.y, -rotation.z, rotation.w);
		}

		/// <summary>Spherical interpolation; t is clamped to [0, 1].</summary>
		public static Quaternion Slerp(Quaternion from, Quaternion to, float t)
		{
			t = Mathf.Clamp01(t);
			float dot = Dot(from, to);
			Quaternion target = to;
			if (dot < 0f)
			{
				dot = -dot;
				target = new Quaternion(-to.x, -to.y, -to.z, -to.w);
			}
			if (dot < 0.95f)
			{
				float angle = (float)Math.Acos(dot);
				float invSin = 1f / (float)Math.Sin(angle);
				float sinT = (float)Math.Sin(angle * t);
				float sinOneMinusT = (float)Math.Sin(angle * (1f - t));
				return new Quaternion(
					(from.x * sinOneMinusT + target.x * sinT) * invSin,
					(from.y * sinOneMinusT + target.y * sinT) * invSin,
					(from.z * sinOneMinusT + target.z * sinT) * invSin,
					(from.w * sinOneMinusT + target.w * sinT) * invSin);
			}
			return LerpUnclamped(from, target, t);
		}

		/// <summary>Normalised linear interpolation; t is clamped to [0, 1].</summary>
		public static Quaternion Lerp(Quaternion from, Quaternion to, float t)
		{
			return LerpUnclamped(from, to, Mathf.Clamp01(t));
		}

		public static Quaternion operator *(Quaternion lhs, Quaternion rhs)
		{
			return new Quaternion(
				lhs.w * rhs.x + lhs.x * rhs.w + lhs.y * rhs.z - lhs.z * rhs.y,
				lhs.w * rhs.y + lhs.y * rhs.w + lhs.z * rhs.x - lhs.x * rhs.z,
				lhs.w * rhs.z + lhs.z * rhs.w + lhs.x * rhs.y - lhs.y * rhs.x,
				lhs.w * rhs.w - lhs.x * rhs.x - lhs.y * rhs.y - lhs.z * rhs.z);
		}

		public static Vector3 operator *(Quaternion rotation, Vector3 point)
		{
			float x2 = rotation.x * 2f;
			float y2 = rotation.y * 2f;
			float z2 = rotation.z * 2f;
			float xx = rotation.x * x2;
			float yy = rotation.y * y2;
			float zz = rotation.z * z2;
			float xy = rotation.x * y2;
			float xz = rotation.x * z2;
			float yz = rotation.y * z2;
			float wx = rotation.w * x2;
			float wy = rotation.w * y2;
			float wz = rotation.w * z2;
			Vector3 result;
			result.x = (1f - (yy + zz)) * point.x + (xy - wz) * point.y + (xz + wy) * point.z;
			result.y = (xy + wz) * point.x + (1f - (xx + zz)) * point.y + (yz - wx) * point.z;
			result.z = (xz - wy) * point.x + (yz + wx) * point.y + (1f - (xx + yy)) * point.z;
			return result;
		}

		/// <summary>True when the rotations are (nearly) the same: Dot > 0.999999.</summary>
		public static bool operator ==(Quaternion lhs, Quaternion rhs) { return Dot(lhs, rhs) > 0.999999f; }
		public static bool operator !=(Quaternion lhs, Quaternion rhs) { return Dot(lhs, rhs) <= 0.999999f; }

		public override bool Equals(object other)
		{
			if (!(other is Quaternion))
				return false;
			Quaternion q = (Quaternion)other;
			return x.Equals(q.x) && y.Equals(q.y) && z.Equals(q.z) && w.Equals(q.w);
		}

		public override int GetHashCode()
		{
			return x.GetHashCode() ^ y.GetHashCode() << 2 ^ z.GetHashCode() >> 2 ^ w.GetHashCode() >> 1;
		}

		public override string ToString()
		{
			return string.Format("({0:F1}, {1:F1}, {2:F1}, {3:F1})", x, y, z, w);
		}

		static Quaternion LerpUnclamped(Quaternion from, Quaternion to, float t)
		{
			Quaternion q;
			if (Dot(from, to) < 0f)
				q = new Quaternion(from.x + t * (-to.x - from.x), from.y + t * (-to.y - from.y), from.z + t * (-to.z - from.z), from.w + t * (-to.w - from.w));
			else
				q = new Quaternion(from.x + t * (to.x - from.x), from.y + t * (to.y - from.y), from.z + t * (to.z - from.z), from.w + t * (to.w - from.w));
			float length = Mathf.Sqrt(Dot(q, q));
			return new Quaternion(q.x / length, q.y / length, q.z / length, q.w / length);
		}

		static Quaternion FromEulerRad(Vector3 euler)
		{
			float cx = (float)Math.Cos(euler.x / 2f);
			float sx = (float)Math.Sin(euler.x / 2f);
			float cy = (float)Math.Cos(euler.y / 2f);
			float sy = (float)Math.Sin(euler.y / 2f);
			float cz = (float)Math.Cos(euler.z / 2f);
			float sz = (float)Math.Sin(euler.z / 2f);
			Quaternion qx = new Quaternion(sx, 0f, 0f, cx);
			Quaternion qy = new Quaternion(0f, sy, 0f, cy);
			Quaternion qz = new Quaternion(0f, 0f, sz, cz);
			return (qy * qx) * qz;
		}

		static Vector3 ToEulerRad(Quaternion q)
		{
			float[,] m = ToMatrix(q);
			Vector3 v;
			if (m[1, 2] < 0.999f)
			{
				if (m[1, 2] > -0.999f)
				{
					v.x = (float)Math.Asin(-m[1, 2]);
					v.y = (float)Math.Atan2(m[0, 2], m[2, 2]);
					v.z = (float)Math.Atan2(m[1, 0], m[1, 1]);
				}
				else
				{
					v.x = Mathf.PI * 0.5f;
					v.y = (float)Math.Atan2(m[0, 1], m[0, 0]);
					v.z = 0f;
				}
			}
			else
			{
				v.x = -Mathf.PI * 0.5f;
				v.y = (float)Math.Atan2(-m[0, 1], m[0, 0]);
				v.z = 0f;
			}
			return new Vector3(MakePositive(v.x), MakePositive(v.y), MakePositive(v.z));
		}

		/// <summary>Brings an angle in radians into [0, 2π), with the engine's small tolerance.</summary>
		static float MakePositive(float angle)
		{
			if (angle < -0.0001f)
				return angle + 2f * Mathf.PI;
			if (angle > 2f * Mathf.PI - 0.0001f)
				return angle - 2f * Mathf.PI;
			return angle;
		}

		/// <summary>The 3x3 rotation matrix, m[row, column].</summary>
		static float[,] ToMatrix(Quaternion q)
		{
			// Column j is the rotated j-th axis.
			Vector3 right = q * Vector3.right, up = q * Vector3.up, forward = q * Vector3.forward;
			return new float[,]
			{
				{ right.x, up.x, forward.x },
				{ right.y, up.y, forward.y },
				{ right.z, up.z, forward.z },
			};
		}

		/// <summary>Shoemake's conversion of a rotation matrix, m[row, column], as the engine does it.</summary>
		static Quaternion FromMatrix(float[,] m)
		{
			float[] q = new float[4];
			float trace = m[0, 0] + m[1, 1] + m[2, 2];
			if (trace > 0f)
			{
				float root = (float)Math.Sqrt(trace + 1f);
				q[3] = 0.5f * root;
				root = 0.5f / root;
				q[0] = (m[2, 1] - m[1, 2]) * root;
				q[1] = (m[0, 2] - m[2, 0]) * root;
				q[2] = (m[1, 0] - m[0, 1]) * root;
			}
			else
			{
				int[] next = { 1, 2, 0 };
				int i = 0;
				if (m[1, 1] > m[0, 0])
					i = 1;
				if (m[2, 2] > m[i, i])
					i = 2;
				int j = next[i];
				int k = next[j];
				float root = (float)Math.Sqrt(m[i, i] - m[j, j] - m[k, k] + 1f);
				q[i] = 0.5f * root;
				root = 0.5f / root;
				q[3] = (m[k, j] - m[j, k]) * root;
				q[j] = (m[j, i] + m[i, j]) * root;
				q[k] = (m[k, i] + m[i, k]) * root;
			}
			float length = (float)Math.Sqrt(q[0] * q[0] + q[1] * q[1] + q[2] * q[2] + q[3] * q[3]);
			return new Quaternion(q[0] / length, q[1] / length, q[2] / length, q[3] / length);
		}

		/// <summary>Möller and Hughes' matrix turning the unit vector from onto the unit vector to.</summary>
		static float[,] FromToMatrix(Vector3 from, Vector3 to)
		{
			float[] f = { from.x, from.y, from.z };
			float[] t = { to.x, to.y, to.z };
			float[,] m = new float[3, 3];
			Vector3 c = Vector3.Cross(from, to);
			float[] v = { c.x, c.y, c.z };
			float e = Vector3.Dot(from, to);
			float absE = e < 0f ? -e : e;
			if (absE > 1f - 1E-06f)
			{
				// Nearly parallel: reflect through the axis least aligned with from.
				float[] a = { Math.Abs(f[0]), Math.Abs(f[1]), Math.Abs(f[2]) };
				float[] axis = new float[3];
				if (a[0] < a[1])
				{
					if (a[0] < a[2])
						axis[0] = 1f;
					else
						axis[2] = 1f;
				}
				else
				{
					if (a[1] < a[2])
						axis[1] = 1f;
					else
						axis[2] = 1f;
				}
				float[] u = { axis[0] - f[0], axis[1] - f[1], axis[2] - f[2] };
				float[] w = { axis[0] - t[0], axis[1] - t[1], axis[2] - t[2] };
				float c1 = 2f / (u[0] * u[0] + u[1] * u[1] + u[2] * u[2]);
				float c2 = 2f / (w[0] * w[0] + w[1] * w[1] + w[2] * w[2]);
				float c3 = c1 * c2 * (u[0] * w[0] + u[1] * w[1] + u[2] * w[2]);
				for (int i = 0; i < 3; i++)
				{
					for (int j = 0; j < 3; j++)
						m[i, j] = -c1 * u[i] * u[j] - c2 * w[i] * w[j] + c3 * w[i] * u[j];
					m[i, i] += 1f;
				}
			}
			else
			{
				float h = 1f / (1f + e);
				float hvx = h * v[0];
				float hvz = h * v[2];
				float hvxy = hvx * v[1];
				float hvxz = hvx * v[2];
				float hvyz = hvz * v[1];
				m[0, 0] = e + hvx * v[0];
				m[0, 1] = hvxy - v[2];
				m[0, 2] = hvxz + v[1];
				m[1, 0] = hvxy + v[2];
				m[1, 1] = e + h * v[1] * v[1];
				m[1, 2] = hvyz - v[0];
				m[2, 0] = hvxz - v[1];
				m[2, 1] = hvyz + v[0];
				m[2, 2] = e + hvz * v[2];
			}
			return m;
		}
	}
}
