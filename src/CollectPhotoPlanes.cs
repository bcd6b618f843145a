using System;
using System.Collections;
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Has no members.
/// </summary>
public class CollectPhotoPlanes : MonoBehaviour {
}





/// <summary>
/// class for comparing by name
/// </summary>
class NameComparer : IComparer<Renderer> {
    /// <summary>
    /// Orders renderers by game object name with the default string comparison.
    /// </summary>
    public int Compare(Renderer obj1, Renderer obj2) {
        return obj1.gameObject.name.CompareTo(obj2.gameObject.name);
    }
}
