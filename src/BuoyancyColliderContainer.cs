/*
 * Maps a collider or its game object back to the buoyancy force whose collider is on that object,
 * returning null when none matches.
 */
using UnityEngine;
using System.Collections.Generic;

public class BuoyancyColliderContainer : MonoBehaviour
{

    public List<RTBuoycancyForce> forces;

    public RTBuoycancyForce GetForce(Collider col)
    {
        return GetForce(col.gameObject);
    }

    public RTBuoycancyForce GetForce(GameObject obj)
    {
        // Destroyed entries are purged first so GetCollider is only called on live forces.
        forces.RemoveAll(item => item == null);
        foreach (var item in forces)
        {
            if (item.GetCollider().gameObject == obj) return item;
        }
        return null;
    }
}
