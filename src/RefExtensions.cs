using UnityEngine;

/// <summary>
/// Resolves any component through Ref.get: x.Ref() and x.get() return x or the component it stands
/// for, x.Get&lt;T&gt;() that object's component of type T.
/// </summary>
public static class RefExtensions
{
	public static T Ref<T>(this T component) where T : Component
	{
		return global::Ref.get(component);
	}

	public static T get<T>(this T component) where T : Component
	{
		return global::Ref.get(component);
	}

	public static T Get<T>(this Component component) where T : Component
	{
		return global::Ref.get<T>(component);
	}
}
