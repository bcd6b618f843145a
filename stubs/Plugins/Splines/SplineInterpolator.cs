// Stand-in for the spline scripts (Unify-wiki SplineInterpolator, locally extended): Hermite
// interpolation through the control points that the SplineController gives it, control point i
// lying at time i (tangents as in Catmull-Rom), and splineDetail precomputed nodes along it as the
// project's own AINode, with a nearest-node search over a window of them.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Hermite spline through control points, with precomputed nodes.
/// </summary>
public class SplineInterpolator : MonoBehaviour
{
	private List<Vector3> points = new List<Vector3>();
	private List<AINode> nodes = new List<AINode>();

	/// <summary>
	/// The precomputed nodes, evenly spread in time from the first control point to the last; index
	/// i holds node i.
	/// </summary>
	public List<AINode> mNodesPreCalc
	{
		get
		{
			EnsureSetup();
			return nodes;
		}
	}

	/// <summary>
	/// Asks the SplineController on this object for the spline while there are no nodes yet.
	/// </summary>
	private void EnsureSetup()
	{
		if (nodes.Count == 0)
		{
			SplineController controller = GetComponent<SplineController>();
			if (controller)
			{
				controller.SetupSplineInterpolator(this);
			}
		}
	}

	/// <summary>
	/// Takes the control points and precomputes detail nodes along the spline.
	/// </summary>
	public void SetPoints(List<Vector3> controlPoints, int detail)
	{
		points = new List<Vector3>(controlPoints);
		nodes = new List<AINode>();
		if (points.Count == 0)
		{
			return;
		}
		float lastTime = points.Count - 1;
		for (int i = 0; i < detail; i++)
		{
			float time = detail > 1 ? lastTime * i / (detail - 1) : 0f;
			nodes.Add(new AINode(Evaluate(time), time, i));
		}
	}

	/// <summary>
	/// Tangent at control point i: half the span between its neighbours (one-sided at the ends).
	/// </summary>
	private Vector3 Tangent(int i)
	{
		int previous = Mathf.Max(0, i - 1);
		int next = Mathf.Min(points.Count - 1, i + 1);
		return (points[next] - points[previous]) * (next - previous == 2 ? 0.5f : 1f);
	}

	/// <summary>
	/// Point of the spline at a time, control point i lying at time i; times outside the spline
	/// give its ends.
	/// </summary>
	public Vector3 GetHermiteAtTime(float time)
	{
		EnsureSetup();
		return Evaluate(time);
	}

	private Vector3 Evaluate(float time)
	{
		if (points.Count == 0)
		{
			return transform.position;
		}
		int last = points.Count - 1;
		if (time <= 0f || last == 0)
		{
			return points[0];
		}
		if (time >= last)
		{
			return points[last];
		}
		int i = Mathf.FloorToInt(time);
		float t = time - i;
		float t2 = t * t;
		float t3 = t2 * t;
		float h00 = 2f * t3 - 3f * t2 + 1f;
		float h10 = t3 - 2f * t2 + t;
		float h01 = -2f * t3 + 3f * t2;
		float h11 = t3 - t2;
		return points[i] * h00 + Tangent(i) * h10 + points[i + 1] * h01 + Tangent(i + 1) * h11;
	}

	/// <summary>
	/// The node nearest to position among count nodes from startIndex on; past the last node the
	/// window wraps to the first when loop is set, else it ends there. Null when there are no nodes.
	/// </summary>
	public AINode GetNearNode(Vector3 position, int startIndex, int count, bool loop)
	{
		List<AINode> all = mNodesPreCalc;
		AINode nearest = null;
		float nearestDistance = float.MaxValue;
		for (int k = 0; k < Mathf.Max(1, count); k++)
		{
			int index = startIndex + k;
			if (index >= all.Count)
			{
				if (!loop || all.Count == 0)
				{
					break;
				}
				index %= all.Count;
			}
			float distance = (all[index].Point - position).sqrMagnitude;
			if (distance < nearestDistance)
			{
				nearestDistance = distance;
				nearest = all[index];
			}
		}
		return nearest;
	}
}
