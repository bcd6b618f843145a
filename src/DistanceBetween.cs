/*
 * CalcDistance stores the world distance between two transforms; if either is unset, the old value
 * stays.
 */
using UnityEngine;

public class DistanceBetween : MonoBehaviour
{
    public Transform point1;
    public Transform point2;
    public float distance;

    public void CalcDistance() {

        if (point1!=null && point2!=null)
        {
            distance = Vector3.Distance( point1.position,point2.position);
        }
    }
}
