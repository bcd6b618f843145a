/*
 * Each physics step, pushes the rigid body along this transform's forward axis with a force scaled
 * by the engine's thrust control, how deeply the thruster sits in water, and the share of
 * requested power the engine delivers. Reverse thrust uses the engine's backward power, boosted
 * while the body still moves forward.
 */
using UnityEngine;

public class Thruster : WaterForce
{
	public float factor = 1f;
	public float breakBooster = 1f;
	public float powerConsumptionPerSecond = 1f;
	public bool npc = true;
	public Vector3 forcePositionDelta;
	private Vector3 translatedForce;
	public Engine engine;
	public float debugInWaterFactor;
	public Transform syncWaterDepth;
	[System.NonSerialized]
	public float currentPower;
	
	void FixedUpdate()
	{
		// Without water, a body, or with a kinematic body, no force is applied.
		if (!body || !FluidVolume.water || body.isKinematic) {
			return;
		}
		Engine engine = Ref.get(this.engine);
		FloatControl thrust = engine ? Ref.get(engine.thrust) : null;
		if (!engine || !thrust) {
			return;
		}
		depth = (syncWaterDepth == null) ? GetWaterDepth(null) : GetWaterDepth(syncWaterDepth);
		// With fullEffectOnDepth 2, depth 1 gives 0.5; depth 3 clamps to 1.
		float inWaterFactor = Mathf.Clamp01(depth / fullEffectOnDepth);
		if (GlobalPhysics.Instance.thrusterAlwaysInWater)
		{
			inWaterFactor = 1f;
		}
		debugInWaterFactor = inWaterFactor;
		float requestedPower = powerConsumptionPerSecond * Time.fixedDeltaTime * Mathf.Abs(thrust.Value);
		// The delivered fraction, e.g. 1 granted of 2 requested gives 0.5; zero thrust requests
		// nothing and skips the division.
		float receivedPower = requestedPower > 0f ? engine.requestPower(requestedPower) / requestedPower : 0f;
		if (engine.thrust.Value >= 0f)
		{
			currentPower = GlobalPhysics.Instance.getEnginePowerToForce(engine.power, npc) * thrust.Value * factor * inWaterFactor * receivedPower;
		}
		else
		{
			float ctrlDir = Vector3.Dot(body.velocity, body.transform.forward);
			// A positive ctrlDir means the body still moves forward, so reverse thrust acts as
			// braking.
			if (ctrlDir <= 0f)
			{
				currentPower = GlobalPhysics.Instance.getEnginePowerToForce(engine.backwardPower, npc) * thrust.Value * factor * inWaterFactor * receivedPower;
			}
			else
			{
				currentPower = GlobalPhysics.Instance.getEnginePowerToForce(engine.backwardPower * breakBooster, npc) * thrust.Value * factor * inWaterFactor * receivedPower;
			}
		}
		force = transform.forward * currentPower;
		// The offset is added in world axes, not rotated with the transform.
		translatedForce = transform.position + forcePositionDelta;
		body.AddForceAtPosition(force, translatedForce, ForceMode.Force);
	}
}
