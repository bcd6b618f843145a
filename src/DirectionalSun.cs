using UnityEngine;

/// <summary>
/// Marks the scene's sun light; the water takes its forward axis as the direction of the sunlight.
/// </summary>
[RequireComponent(typeof(Light))]
public class DirectionalSun : RTBase
{
}
