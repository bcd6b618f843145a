/*
 * Keeps the most recently enabled instance as a global and scales engine power to force, so power
 * 2 becomes 330 with the default factor of 165.
 */
using UnityEngine;

public class GlobalPhysics : RTBase
{
	public static GlobalPhysics Instance;

	public bool thrusterAlwaysInWater = false;
	
	public float enginePowerToForcePlayer = 165;
	public float enginePowerToForceNPC = 165;

	public float getEnginePowerToForce(float enginePower, bool npc)
	{
		return enginePower * (npc?enginePowerToForceNPC:enginePowerToForcePlayer);
	}

	void OnEnable()
	{
		Instance = this;
	}
}
