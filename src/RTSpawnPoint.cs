using UnityEngine;

/// <summary>
/// Marks a place where RePositionCommand can put an object back; its position and rotation are
/// used.
/// </summary>
public class RTSpawnPoint : RTComponent
{
}
