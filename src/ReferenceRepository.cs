using System.Collections.Generic;

/// <summary>
/// Maps original objects to their replacements (e.g. after a command graph was copied);
/// ReplaceReference rewrites a reference field in place.
/// </summary>
public class ReferenceRepository
{
	public Dictionary<UnityEngine.Object, UnityEngine.Object> replacements = new Dictionary<UnityEngine.Object, UnityEngine.Object>();

	public void ReplaceReference<T>(ref T reference) where T : UnityEngine.Object
	{
		UnityEngine.Object replacement;
		if (reference && replacements.TryGetValue(reference, out replacement))
			reference = replacement as T;
	}

	public void ReplaceReference<T>(ref T[] references) where T : UnityEngine.Object
	{
		if (references == null)
			return;
		for (int i = 0; i < references.Length; i++)
			ReplaceReference(ref references[i]);
	}
}
