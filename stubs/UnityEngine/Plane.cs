// Stand-in for the Unity engine (UnityEngine): Plane, as Unity 4 defines it.
using System;

namespace UnityEngine
{
	/// <summary>A plane: the points p with Dot(normal, p) + distance = 0.</summary>
	public struct Plane
	{
		Vector3 m_Normal;
		float m_Distance;

		/// <summary>The plane through inPoint with the normal inNormal (normalised).</summary>
		public Plane(Vector3 inNormal, Vector3 inPoint)
		{
			m_Normal = Vector3.Normalize(inNormal);
			m_Distance = -Vector3.Dot(m_Normal, inPoint);
		}

		/// <summary>The plane through three points; seen from the normal's side they run clockwise.</summary>
		public Plane(Vector3 a, Vector3 b, Vector3 c)
		{
			m_Normal = Vector3.Normalize(Vector3.Cross(b - a, c - a));
			m_Distance = -Vector3.Dot(m_Normal, a);
		}

		public Vector3 normal { get { return m_Normal; } set { m_Normal = value; } }
		public float distance { get { return m_Distance; } }

		/// <summary>Signed distance; positive on the side the normal points to.</summary>
		public float GetDistanceToPoint(Vector3 inPt)
		{
			return Vector3.Dot(m_Normal, inPt) + m_Distance;
		}

		/// <summary>True when the point is on the side the normal points to.</summary>
		public bool GetSide(Vector3 inPt)
		{
			return Vector3.Dot(m_Normal, inPt) + m_Distance > 0f;
		}

		/// <summary>
		/// Where the ray meets the plane: true when it does ahead of the origin. enter is the distance along
		/// the ray (negative when behind, 0 when parallel).
		/// </summary>
		public bool Raycast(Ray ray, out float enter)
		{
			float a = Vector3.Dot(ray.direction, m_Normal);
			float num = -Vector3.Dot(ray.origin, m_Normal) - m_Distance;
			if (Mathf.Approximately(a, 0f))
			{
				enter = 0f;
				return false;
			}
			enter = num / a;
			return enter > 0f;
		}
	}
}
