// Stand-in for the NGUI package (UI widgets): a UITable lays its active children out in one
// column of rows, sorted by name, each row padding.y below the one before.
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Lays its children out in rows.
/// </summary>
public class UITable : MonoBehaviour
{
	/// <summary>
	/// Space left of every row (x) and above every row (y).
	/// </summary>
	public Vector2 padding = Vector2.zero;

	/// <summary>
	/// Orders the rows by the names of the children.
	/// </summary>
	public bool sorted = true;

	/// <summary>
	/// Set to lay the children out at the table's next LateUpdate.
	/// </summary>
	public bool repositionNow;

	void LateUpdate()
	{
		if (repositionNow)
		{
			repositionNow = false;
			Reposition();
		}
	}

	/// <summary>
	/// Places the active children one below the other: each child's top edge goes padding.y below the
	/// bottom edge of the child before (the first one padding.y below the table's origin), its left
	/// edge at padding.x. The edges are those of the widgets under the child.
	/// </summary>
	public void Reposition()
	{
		List<Transform> children = new List<Transform>();
		for (int i = 0; i < transform.childCount; i++)
		{
			Transform child = transform.GetChild(i);
			if (child.gameObject.active)
				children.Add(child);
		}
		if (sorted)
			children.Sort(delegate (Transform a, Transform b) { return string.Compare(a.name, b.name); });

		float top = 0f;
		foreach (Transform child in children)
		{
			float left, upper, height;
			GetEdges(child, out left, out upper, out height);
			Vector3 pos = child.localPosition;
			top -= padding.y;
			child.localPosition = new Vector3(padding.x - left, top - upper, pos.z);
			top -= height;
		}
	}

	/// <summary>
	/// Left and top edge and height of the widgets under a child, in the table's space, the edges
	/// measured from the child's position; all zero when it has none. A widget covers its
	/// relativeSize around its position, scaled by its transform.
	/// </summary>
	void GetEdges(Transform child, out float left, out float upper, out float height)
	{
		float xMin = 0f, xMax = 0f, yMin = 0f, yMax = 0f;
		bool any = false;
		foreach (UIWidget w in child.GetComponentsInChildren<UIWidget>())
		{
			Vector2 size = w.relativeSize;
			for (int corner = 0; corner < 4; corner++)
			{
				Vector3 local = new Vector3((corner % 2 == 0 ? -0.5f : 0.5f) * size.x, (corner < 2 ? -0.5f : 0.5f) * size.y, 0f);
				Vector3 p = transform.InverseTransformPoint(w.transform.TransformPoint(local)) - child.localPosition;
				if (!any)
				{
					xMin = xMax = p.x;
					yMin = yMax = p.y;
					any = true;
				}
				else
				{
					xMin = Mathf.Min(xMin, p.x);
					xMax = Mathf.Max(xMax, p.x);
					yMin = Mathf.Min(yMin, p.y);
					yMax = Mathf.Max(yMax, p.y);
				}
			}
		}
		left = xMin;
		upper = yMax;
		height = yMax - yMin;
	}
}
