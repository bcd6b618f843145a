/*
 * Pairs a position with a time and an index; the second constructor copies all three from another
 * node.
 */
using UnityEngine;

public class AINode {
	public Vector3 Point;
    public float Time;
    public int index;

    public AINode(Vector3 p, float t, int idx) { 
        Point = p; 
        Time = t; 
        index = idx; 
    }

    public AINode(AINode o) {
        Point = o.Point;
        Time = o.Time;
        index = o.index;
    }
}
