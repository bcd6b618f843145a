/*
 * Component holding an array of text IDs, with no logic of its own.
 */
using UnityEngine;

public class Personality : RTComponent {
	
	public string[] textIDs;
	
}
