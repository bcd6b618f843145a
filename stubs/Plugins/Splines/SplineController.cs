// Stand-in for the spline scripts (Unify-wiki SplineController, locally extended): the controller
// holds the spline's settings (the object whose children are the control points, and how many
// nodes to precompute) and hands them to the SplineInterpolator on the same object.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A spline through the children of SplineRoot (or of this object), in child order.
/// </summary>
[RequireComponent(typeof(SplineInterpolator))]
public class SplineController : MonoBehaviour
{
	/// <summary>
	/// The object whose children are the control points; this object when not set.
	/// </summary>
	public GameObject SplineRoot;

	/// <summary>
	/// Number of nodes precomputed along the spline.
	/// </summary>
	public int splineDetail = 100;

	void Start()
	{
		SetupSplineInterpolator(GetComponent<SplineInterpolator>());
	}

	/// <summary>
	/// Gives the interpolator the control points and precomputes its nodes.
	/// </summary>
	public void SetupSplineInterpolator(SplineInterpolator interpolator)
	{
		Transform root = SplineRoot ? SplineRoot.transform : transform;
		List<Vector3> points = new List<Vector3>();
		for (int i = 0; i < root.childCount; i++)
		{
			points.Add(root.GetChild(i).position);
		}
		interpolator.SetPoints(points, splineDetail);
	}
}
