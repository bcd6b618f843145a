/*
 * Holds a count, a maximum and a list of particle systems, with no logic of its own.
 */
using UnityEngine;

[ExecuteInEditMode()]
public class ParticleCounter : MonoBehaviour
{

	public int count;
	public int max;
	public ParticleSystem[] particlesystems;

}
