/*
 * Adds up the horizontal distance a unit moves each frame. Jumps of maxDiff or more between frames
 * are ignored. At start it builds a state name from the grandparent object's name.
 */
using UnityEngine;

public class RTDistanceTravelled : MonoBehaviour {

	public Transform unit;

	private Vector3 posCurrent;
	private Vector3 posBefore;
	private Vector3 posDiff;

	public float distanceTravelled;
	public float distanceDiff;
	public string parentName;
	public string stateName;

	public float maxDiff = 100.0f;


	void Start ()
	{
		posBefore = unit.transform.position;
		parentName = transform.parent.transform.parent.name;
		stateName = "State" + parentName + "Distance";
	}

	void Update ()
	{
		posCurrent = unit.transform.position;
		posDiff = posCurrent - posBefore;
		// The height change is dropped, so only ground-plane movement counts.
		posDiff.y = 0;

		if (posDiff.magnitude < maxDiff) {
			distanceTravelled += posDiff.magnitude;
		}

		posBefore = unit.transform.position;
	}

	public void setDistanceTravelledToZero() {
		distanceTravelled = 0;
	}

}
