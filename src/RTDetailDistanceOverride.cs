/*
 * Forces the active terrain's detail object distance to a set value on start and every frame.
 */
using UnityEngine;

public class RTDetailDistanceOverride : MonoBehaviour {
	
	public float m_DetailDistanceOverride = 1000f;

	void Start () {
		Terrain.activeTerrain.detailObjectDistance = m_DetailDistanceOverride;
	}
	
	
	void Update () {
		Terrain.activeTerrain.detailObjectDistance = m_DetailDistanceOverride;
	}
}
