/*
 * Rudder blade that turns with its control and, each physics step, pushes the hull along the
 * blade's forward axis against the flow it meets.
 */
using UnityEngine;

public class Rudder : WaterForce
{
	public FloatControl rudderControl;
	public float maxAngle = 60;
	public float resistence = 0.1f;
	public float bodyVelocityFactor = 1;
	public float attachedThrusterFactor;
	public Thruster attachedThruster;

	private Quaternion baseRot;

	protected override void Start()
	{
		base.Start();
		baseRot = transform.localRotation;
	}

	void FixedUpdate()
	{
		if (!body || !FluidVolume.water || body.isKinematic)
			return;
		depth = GetWaterDepth(null);
		var factor = 1f;
		var at = Ref.get(this.attachedThruster);
		var forceAtPos = bodyVelocityFactor * -body.velocity;
		if (at)
		{
			forceAtPos += attachedThrusterFactor * -at.GetForce();
		}
		// Only flow along the blade counts: 10 units along it with resistence 0.1 gives a force of
		// 1 opposing it.
		var forceAtRudder = Vector3.Dot(transform.forward, forceAtPos);
		force = transform.forward * forceAtRudder * resistence * factor;
		body.AddForceAtPosition(force, transform.position, ForceMode.Force);
	}

	protected override void Update()
	{
		FloatControl rudderControl = Ref.get(this.rudderControl);
		if (!rudderControl)
		{
			return;
		}
		// Value 0.5 with maxAngle 60 turns the blade -30 degrees about up from its start rotation.
		Quaternion rot = Quaternion.AngleAxis(maxAngle * -rudderControl.Value, Vector3.up) * baseRot;
		transform.localRotation = rot;
	}
}
