/*
 * Sets the playback speed of the Animation's default clip to speed, or each frame to
 * minimumVelocity plus the VelocityControl's clamped velocity times speed, plus random jitter.
 */
using UnityEngine;

[RequireComponent(typeof(Animation))]
public class RTAnimation : MonoBehaviour {

	public VelocityControl velocityControl;
	public float velocity;
	public float speed = 1.0f;
	public float randomjitter = 0.05f;
	public float minimumVelocity = 0.5f;
	
	// Use this for initialization
	void Start()
	{
	    animation[animation.clip.name].speed = speed;
	}
	
	// Update is called once per frame
	void Update()
	{
	    velocity = (velocityControl != null) ? 
	       minimumVelocity + (velocityControl.GetClampedVelocity() * speed + Random.Range(-randomjitter, randomjitter)) 
	            : speed;
	    animation[animation.clip.name].speed = velocity;
	}

}
