// Stand-in for the Unity engine (UnityEngine): Ray, as Unity 4 defines it.
using System;

namespace UnityEngine
{
	/// <summary>A half-line from origin along a unit direction.</summary>
	public struct Ray
	{
		Vector3 m_Origin;
		Vector3 m_Direction;

		/// <summary>The direction is normalised.</summary>
		public Ray(Vector3 origin, Vector3 direction)
		{
			m_Origin = origin;
			m_Direction = direction.normalized;
		}

		public Vector3 origin { get { return m_Origin; } }
		public Vector3 direction { get { return m_Direction; } }

		public Vector3 GetPoint(float distance)
		{
			return m_Origin + m_Direction * distance;
		}

		public override string ToString()
		{
			return string.Format("Origin: {0}, Dir: {1}", m_Origin, m_Direction);
		}
	}
}
