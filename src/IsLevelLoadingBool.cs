using UnityEngine;

/// <summary>
/// The scene's "a level is loading" value: LoadSceneCommand sets it before it loads a level in the
/// background. It is a BoolControl, so whatever follows the control sees the load coming. Instance
/// points at the most recently enabled one; the next level starts with its own, unset.
/// </summary>
public class IsLevelLoadingBool : BoolControl
{
	public static IsLevelLoadingBool Instance;

	protected override void Enable()
	{
		base.Enable();
		Instance = this;
	}

	protected override void Disable()
	{
		base.Disable();
		if (Instance == this)
			Instance = null;
	}

	/// <summary>
	/// Does nothing when the scene has none.
	/// </summary>
	public static void SetIsLevelLoading(bool loading)
	{
		if (Instance)
			Instance.Value = loading;
	}
}
