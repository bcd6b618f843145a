/*
 * Adds a single public hit flag on top of RTBase.
 */
using UnityEngine;

public class WaterDrop : RTBase {
	public bool hit;



}
