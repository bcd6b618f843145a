using UnityEngine;

/// <summary>
/// Marks the object that the rope thrower tows: SetTowHotspot hands it to ThrowController, and in
/// the Tow mode it hangs at the end of the connected rope.
/// </summary>
public class TowHotspot : RTComponent
{
}
