/*
 * Caches the sibling BuoyancyForce and its starting sample counts, then lets callers lower those
 * counts, freeze the rigidbody or fetch the collider. Each public method runs Setup lazily if it
 * is called before Start.
 */
using UnityEngine;

using uSequencer;

[RequireComponent(typeof(BuoyancyForce))]
public class RTBuoycancyForce : MonoBehaviour
{
    private BuoyancyForce force = null;
    private int originalSampleRateX = 1;
	private int originalSampleRateZ = 1;

	
	void Start ()
	{
		Setup ();
	}
	
	void Setup ()
	{
		if(transform.GetComponent<BuoyancyForce>())
		{
            force = transform.GetComponent<BuoyancyForce>();
            originalSampleRateX = force.SamplesX;
            // These starting counts become the ceiling for SetSampleRate.
            originalSampleRateZ = force.SamplesZ;
		}
		else
		{
			Debug.Log("No Buoyancy in "+gameObject.name);
            return;
		}
	}
	
	public void SetSampleRate(int rate, bool ignoreMaximum = false)
	{
		if(force == null)
		{
			Setup(); 
		}
		if(force != null)
		{
            if (ignoreMaximum)
            {
                force.SamplesX = rate;
                force.SamplesZ = rate;
            }
            else
            {
                // Clamped to the starting counts. For example, with a start of 8, a rate of 12
                // gives 8 and a rate of 4 gives 4.
                force.SamplesX = (rate <= originalSampleRateX) ? rate : originalSampleRateX;
                force.SamplesZ = (rate <= originalSampleRateZ) ? rate : originalSampleRateZ;
            }
		}
	}

    public void SetKinematic(bool kinematic)
    {
        if (force == null)
        {
            Setup();
        }
        if (force != null)
        {
            force.rigidbody.isKinematic = kinematic;
        }
    }

    public Collider GetCollider()
    {
        if (force == null)
        {
            Setup();
        }
        return force.BuoyancyCollider;
    }
}
