// Stand-in for the save-game serializer package (Unity Serializer): Radical's hierarchy helper,
// which finds a child by name, inactive children included.
using UnityEngine;

/// <summary>
/// Helpers on the object hierarchy.
/// </summary>
public static class Radical
{
	/// <summary>
	/// Searches the children of the given transform depth first, inactive ones included, and returns
	/// the first one of that name, or null when there is none.
	/// </summary>
	public static Transform FindChildIncludingDeactivated(Transform parent, string name)
	{
		for (int i = 0; i < parent.childCount; i++)
		{
			Transform child = parent.GetChild(i);
			if (child.name == name)
			{
				return child;
			}
			Transform found = FindChildIncludingDeactivated(child, name);
			if (found != null)
			{
				return found;
			}
		}
		return null;
	}
}
