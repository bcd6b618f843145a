/*
 * Compares a particle system's current particle count with a threshold in either direction,
 * failing when no system is set.
 */
using UnityEngine;

public class ParticleCountCondition : Condition
{
	public ParticleSystem particle;
	public int particleCount;
	public bool biggerThen;

    	private bool fulfilled;
	
	public override bool CheckFulfilled (Context context = null)
	{
		if (base.CheckFulfilled (context)) {
			return true;
		}
		fulfilled = false;
		if (!particle) {
			return fulfilled;
		}
		// Both tests are strict: with particleCount 10, a count of exactly 10 fails in either
		// mode.
		if (biggerThen) {
			if (particle.particleCount > particleCount) {
				fulfilled = true;
			}
		} else {
			if (particle.particleCount < particleCount) {
				fulfilled = true;
			}
		}
		return fulfilled;
	}


	public override void NameGameobject ()
	{
		base.NameGameobject ();
		string contName = string.Empty;
		if (particle == null) {
			contName = "Null";
		} else {
			contName = particle.gameObject.name;
		}
		namingBase.fullName = namingBase.order + "_" + namingBase.prefix + "ParticleCount" + contName + namingBase.uniqueEnding;
		gameObject.name = namingBase.fullName;
	}
}
