// Stand-in for the Unity engine (UnityEngine): Bounds, an axis-aligned box, as Unity 4 defines it.
using System;

namespace UnityEngine
{
	/// <summary>An axis-aligned bounding box, kept as centre and extents (half the size).</summary>
	public struct Bounds
	{
		Vector3 m_Center;
		Vector3 m_Extents;

		public Bounds(Vector3 center, Vector3 size)
		{
			m_Center = center;
			m_Extents = size * 0.5f;
		}

		public Vector3 center { get { return m_Center; } }
		public Vector3 size { get { return m_Extents * 2f; } }
		public Vector3 extents { get { return m_Extents; } }

		/// <summary>The lowest corner; setting it keeps max.</summary>
		public Vector3 min { get { return center - extents; } set { SetMinMax(value, max); } }

		/// <summary>The highest corner; setting it keeps min.</summary>
		public Vector3 max { get { return center + extents; } set { SetMinMax(min, value); } }

		public void SetMinMax(Vector3 min, Vector3 max)
		{
			m_Extents = (max - min) * 0.5f;
			m_Center = min + m_Extents;
		}

		/// <summary>Grows the box to include point.</summary>
		public void Encapsulate(Vector3 point)
		{
			Vector3 lo = min;
			Vector3 hi = max;
			SetMinMax(
				new Vector3(Mathf.Min(lo.x, point.x), Mathf.Min(lo.y, point.y), Mathf.Min(lo.z, point.z)),
				new Vector3(Mathf.Max(hi.x, point.x), Mathf.Max(hi.y, point.y), Mathf.Max(hi.z, point.z)));
		}

		/// <summary>True for points inside the box or on its surface.</summary>
		public bool Contains(Vector3 point)
		{
			Vector3 lo = min;
			Vector3 hi = max;
			return point.x >= lo.x && point.x <= hi.x && point.y >= lo.y && point.y <= hi.y && point.z >= lo.z && point.z <= hi.z;
		}

		/// <summary>
		/// Slab test: true when the ray meets the box ahead of its origin; distance is where it enters,
		/// 0 when the origin is inside.
		/// </summary>
		internal bool IntersectRay(Ray ray, out float distance)
		{
			distance = 0f;
			Vector3 o = ray.origin;
			Vector3 d = ray.direction;
			Vector3 lo = min;
			Vector3 hi = max;
			float tMin = float.NegativeInfinity;
			float tMax = float.PositiveInfinity;
			for (int axis = 0; axis < 3; axis++)
			{
				float origin = axis == 0 ? o.x : axis == 1 ? o.y : o.z;
				float dir = axis == 0 ? d.x : axis == 1 ? d.y : d.z;
				float a = axis == 0 ? lo.x : axis == 1 ? lo.y : lo.z;
				float b = axis == 0 ? hi.x : axis == 1 ? hi.y : hi.z;
				if (dir == 0f)
				{
					if (origin < a || origin > b)
						return false;
					continue;
				}
				float t1 = (a - origin) / dir;
				float t2 = (b - origin) / dir;
				if (t1 > t2)
				{
					float t = t1;
					t1 = t2;
					t2 = t;
				}
				if (t1 > tMin)
					tMin = t1;
				if (t2 < tMax)
					tMax = t2;
				if (tMin > tMax)
					return false;
			}
			if (tMax < 0f)
				return false;
			distance = tMin > 0f ? tMin : 0f;
			return true;
		}

		public override string ToString()
		{
			return string.Format("Center: {0}, Extents: {1}", m_Center, m_Extents);
		}
	}
}
