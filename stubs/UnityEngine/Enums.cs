// Stand-in for the Unity engine (UnityEngine): small enums of the core (SendMessageOptions, Space).
namespace UnityEngine
{
	/// <summary>Whether SendMessage logs an error when no script has the method.</summary>
	public enum SendMessageOptions
	{
		RequireReceiver = 0,
		DontRequireReceiver = 1
	}

	/// <summary>The axes a Transform rotates or moves along: world or its own.</summary>
	public enum Space
	{
		World = 0,
		Self = 1
	}
}
