using UnityEngine;

/// <summary>
/// A GameObject carrying a Ref stands for another object, referencedGameObject: links that are
/// resolved through Ref.get reach the component of the same type on the referenced object.
/// </summary>
public class Ref : RTComponent
{
	public GameObject referencedGameObject;

	/// <summary>
	/// Recomputes referencedGameObject; called before every lookup through this reference.
	/// </summary>
	public virtual void updateReferencedGameObject()
	{
	}

	/// <summary>
	/// Null-safe: returns the component itself, or the one of the same type on the object its
	/// object refers to.
	/// </summary>
	public static T get<T>(T component) where T : Component
	{
		if (!component)
			return (T)null;
		var go = getObj(component.gameObject);
		if (go == component.gameObject)
			return component;
		return go ? go.GetComponent<T>() : (T)null;
	}

	/// <summary>
	/// Resolves the component's object and returns its component of type T.
	/// </summary>
	public static T get<T>(Component component) where T : Component
	{
		if (!component)
			return (T)null;
		var go = getObj(component.gameObject);
		return go ? go.GetComponent<T>() : (T)null;
	}

	/// <summary>
	/// Follows the Refs on the object (and on the objects they point at) to the object they stand
	/// for.
	/// </summary>
	public static GameObject getObj(GameObject obj)
	{
		if (!obj)
			return null;
		var reference = obj.GetComponent<Ref>();
		if (!reference)
			return obj;
		reference.updateReferencedGameObject();
		var referenced = reference.referencedGameObject;
		if (referenced == obj)
			return obj;
		return getObj(referenced);
	}
}
