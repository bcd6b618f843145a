// Stand-in for the Unity engine (UnityEngine): Rect, as Unity 4 defines it.
using System;

namespace UnityEngine
{
	/// <summary>A rectangle given by its corner (x, y), width and height.</summary>
	public struct Rect
	{
		float m_XMin;
		float m_YMin;
		float m_Width;
		float m_Height;

		public Rect(float left, float top, float width, float height)
		{
			m_XMin = left;
			m_YMin = top;
			m_Width = width;
			m_Height = height;
		}

		public float x { get { return m_XMin; } set { m_XMin = value; } }
		public float y { get { return m_YMin; } set { m_YMin = value; } }
		public float width { get { return m_Width; } set { m_Width = value; } }
		public float height { get { return m_Height; } set { m_Height = value; } }

		/// <summary>Setting moves the left edge and keeps the right one.</summary>
		public float xMin
		{
			get { return m_XMin; }
			set
			{
				float right = xMax;
				m_XMin = value;
				m_Width = right - m_XMin;
			}
		}

		/// <summary>Setting moves the top edge and keeps the bottom one.</summary>
		public float yMin
		{
			get { return m_YMin; }
			set
			{
				float bottom = yMax;
				m_YMin = value;
				m_Height = bottom - m_YMin;
			}
		}

		public float xMax { get { return m_Width + m_XMin; } set { m_Width = value - m_XMin; } }
		public float yMax { get { return m_Height + m_YMin; } set { m_Height = value - m_YMin; } }

		/// <summary>True for points inside; the minimum edges count as inside, the maximum edges do not.</summary>
		public bool Contains(Vector2 point)
		{
			return point.x >= xMin && point.x < xMax && point.y >= yMin && point.y < yMax;
		}

		public static bool operator ==(Rect lhs, Rect rhs)
		{
			return lhs.x == rhs.x && lhs.y == rhs.y && lhs.width == rhs.width && lhs.height == rhs.height;
		}

		public static bool operator !=(Rect lhs, Rect rhs) { return !(lhs == rhs); }

		public override bool Equals(object other)
		{
			if (!(other is Rect))
				return false;
			Rect r = (Rect)other;
			return x.Equals(r.x) && y.Equals(r.y) && width.Equals(r.width) && height.Equals(r.height);
		}

		public override int GetHashCode()
		{
			return x.GetHashCode() ^ width.GetHashCode() << 2 ^ y.GetHashCode() >> 2 ^ height.GetHashCode() >> 1;
		}

		public override string ToString()
		{
			return string.Format("(left:{0:F2}, top:{1:F2}, width:{2:F2}, height:{3:F2})", x, y, width, height);
		}
	}
}
