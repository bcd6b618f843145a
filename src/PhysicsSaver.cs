/*
 * Each physics step, resets the body's velocity, angular velocity or position when that value
 * exceeds its limit, and puts the position back where the previous step left it. Any reset fires
 * the respawn command, but only when respawnOnPhysicsCrash is set and a command is assigned.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody))]
public class PhysicsSaver : RTBase 
{
	public float maxVelocity = 1e6f;
	public float maxAngularVelocity = 1e6f;
	public float maxWorldNullDistance = 1e6f;
	public Command respawnCommand;
	public bool respawnOnPhysicsCrash = false;

	private Vector3 lastSavePosition = new Vector3();

	void FixedUpdate()
	{
		bool respawn = false;
		if (rigidbody.velocity.magnitude > maxVelocity)
		{
			if(respawnOnPhysicsCrash)
			respawn = true;
			rigidbody.velocity = Vector3.zero;
		}
		if (rigidbody.angularVelocity.magnitude > maxAngularVelocity)
		{
			if (respawnOnPhysicsCrash)
			respawn = true;
			rigidbody.angularVelocity = Vector3.zero;
		}
		if (rigidbody.position.magnitude > maxWorldNullDistance)
		{
			if (respawnOnPhysicsCrash)
			respawn = true;
			rigidbody.position = lastSavePosition;
		}
		// Stored after the checks, so a corrected position becomes the fallback for the next step.
		lastSavePosition = rigidbody.position;
		if(respawn && respawnCommand)
			respawnCommand.DoExecute(null);
	} 
}
