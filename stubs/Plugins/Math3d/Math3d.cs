// Stand-in for the Math3d helper script (Unify-wiki style, locally extended): vector and point
// projections onto planes and lines, ray-plane intersection and a component-wise floor.
using UnityEngine;

/// <summary>
/// 3D geometry helpers.
/// </summary>
public static class Math3d
{
	/// <summary>
	/// The part of vector that lies in the plane with the given normal.
	/// </summary>
	public static Vector3 ProjectVectorOnPlane(Vector3 planeNormal, Vector3 vector)
	{
		Vector3 normal = planeNormal.normalized;
		return vector - normal * Vector3.Dot(vector, normal);
	}

	/// <summary>
	/// The point of the plane (through planePoint, with the given normal) closest to point.
	/// </summary>
	public static Vector3 ProjectPointOnPlane(Vector3 planeNormal, Vector3 planePoint, Vector3 point)
	{
		Vector3 normal = planeNormal.normalized;
		return point - normal * Vector3.Dot(point - planePoint, normal);
	}

	/// <summary>
	/// The point of the line (through linePoint, along lineVec) closest to point.
	/// </summary>
	public static Vector3 ProjectPointOnLine(Vector3 linePoint, Vector3 lineVec, Vector3 point)
	{
		Vector3 direction = lineVec.normalized;
		return linePoint + direction * Vector3.Dot(point - linePoint, direction);
	}

	/// <summary>
	/// Where the line of the ray meets the plane (behind the origin if the ray points away from it).
	/// </summary>
	public static Vector3 RayPlaneIntersect(Ray ray, Plane plane)
	{
		float distance = -plane.GetDistanceToPoint(ray.origin) / Vector3.Dot(plane.normal, ray.direction);
		return ray.GetPoint(distance);
	}

	/// <summary>
	/// Each component rounded down.
	/// </summary>
	public static Vector3 Floor(Vector3 v)
	{
		return new Vector3(Mathf.Floor(v.x), Mathf.Floor(v.y), Mathf.Floor(v.z));
	}
}
