using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Geometry helpers of the projected grid. Points in 2D are (x, z) on the water plane (y = 0).
/// </summary>
public static class ConvexQuadBuilder
{
	/// <summary>
	/// The smallest rectangle enclosing the points, as four corners in turn: the two nearest to the
	/// plane (the camera's near plane, its normal pointing into the view) first, left then right as
	/// seen along the normal, then the far right and the far left corner. Null when the points do
	/// not span an area.
	/// </summary>
	public static Vector2[] buildConvexQuad(Vector2[] vertices, Plane plane)
	{
		if (vertices.Length < 3)
		{
			return null;
		}
		List<Vector2> hull = convexHull(vertices);
		if (hull.Count < 3)
		{
			return null;
		}

		// Rotating calipers: the smallest enclosing rectangle has one side along a hull edge.
		Vector2[] best = null;
		float bestArea = float.PositiveInfinity;
		for (int i = 0; i < hull.Count; i++)
		{
			Vector2 u = (hull[(i + 1) % hull.Count] - hull[i]).normalized;
			Vector2 v = new Vector2(-u.y, u.x);
			float minU = float.PositiveInfinity, maxU = float.NegativeInfinity, minV = float.PositiveInfinity, maxV = float.NegativeInfinity;
			foreach (Vector2 p in hull)
			{
				minU = Mathf.Min(minU, Vector3.Dot(p, u));
				maxU = Mathf.Max(maxU, Vector3.Dot(p, u));
				minV = Mathf.Min(minV, Vector3.Dot(p, v));
				maxV = Mathf.Max(maxV, Vector3.Dot(p, v));
			}
			float area = (maxU - minU) * (maxV - minV);
			if (area < bestArea)
			{
				bestArea = area;
				best = new Vector2[] { u * minU + v * minV, u * maxU + v * minV, u * maxU + v * maxV, u * minU + v * maxV };
			}
		}

		// The near side is the one whose middle lies least far along the plane's normal; its left
		// corner is the one less far to the right of the normal.
		Vector2 forward = new Vector2(plane.normal.x, plane.normal.z);
		Vector2 right = new Vector2(forward.y, -forward.x);
		int near = 0;
		for (int k = 1; k < 4; k++)
		{
			if (Vector3.Dot(best[k] + best[(k + 1) % 4], forward) < Vector3.Dot(best[near] + best[(near + 1) % 4], forward))
			{
				near = k;
			}
		}
		int step = Vector3.Dot(best[near], right) <= Vector3.Dot(best[(near + 1) % 4], right) ? 1 : 3;
		int first = step == 1 ? near : (near + 1) % 4;
		Vector2[] quad = new Vector2[4];
		for (int k = 0; k < 4; k++)
		{
			quad[k] = best[(first + k * step) % 4];
		}
		return quad;
	}

	/// <summary>
	/// The point (x, y) on the water plane: (x, 0, y).
	/// </summary>
	public static Vector3 toVec3(Vector2 v)
	{
		return new Vector3(v.x, 0f, v.y);
	}

	/// <summary>
	/// The point in homogeneous coordinates (w = 1).
	/// </summary>
	public static Vector4 toVec4(Vector3 v)
	{
		return new Vector4(v.x, v.y, v.z, 1f);
	}

	/// <summary>
	/// Andrew's monotone chain: the hull's corners counter-clockwise, without collinear points.
	/// </summary>
	private static List<Vector2> convexHull(Vector2[] points)
	{
		List<Vector2> sorted = new List<Vector2>(points);
		sorted.Sort((a, b) => a.x != b.x ? a.x.CompareTo(b.x) : a.y.CompareTo(b.y));
		List<Vector2> hull = new List<Vector2>();
		for (int pass = 0; pass < 2; pass++)
		{
			int start = hull.Count;
			foreach (Vector2 p in sorted)
			{
				while (hull.Count >= start + 2 && cross(hull[hull.Count - 2], hull[hull.Count - 1], p) <= 0f)
				{
					hull.RemoveAt(hull.Count - 1);
				}
				hull.Add(p);
			}
			hull.RemoveAt(hull.Count - 1);
			sorted.Reverse();
		}
		return hull;
	}

	private static float cross(Vector2 o, Vector2 a, Vector2 b)
	{
		return (a.x - o.x) * (b.y - o.y) - (a.y - o.y) * (b.x - o.x);
	}
}
