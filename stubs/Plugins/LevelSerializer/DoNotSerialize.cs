// Stand-in for the save-game serializer package (Unity Serializer): the attribute that keeps a
// field out of the saved state written by LevelSerializer.
using System;

/// <summary>
/// Marks a field that LevelSerializer neither writes nor restores.
/// </summary>
[AttributeUsage(AttributeTargets.Field)]
public class DoNotSerialize : Attribute
{
}
