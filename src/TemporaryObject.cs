using UnityEngine;

/// <summary>
/// Marks an object made at run time; PrefabTween leaves it and everything below it out.
/// </summary>
public class TemporaryObject : MonoBehaviour
{
}
