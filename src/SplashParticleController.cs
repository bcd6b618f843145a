/*
 * Scales splash particles by how fast the object moves and how deep it sits in water. Enable
 * records each emitter's and particle system's base settings. Each Behave call can then snap the
 * effects to the water surface and level their forward direction. At fixed intervals it measures
 * velocity and depth, turns them into factors through the ranges and curves, and rescales the
 * stored base values.
 */
using System.Collections.Generic;
using UnityEngine;

public class SplashParticleController : RTBehaviour
{
	public ParticleEmitter[] controlledParticleEmitters;
	public ParticleSystem[] controlledParticleSystems;

	public bool debugOverrideVelocity = false;
	public float velocity = 0;
	public float depth = 0;
	public float depthFactor = 1.0f;
	public float emissionFactor = 1.0f;
	public float speedFactor = 1.0f;
	public float alphaFactor = 1.0f;

	public Range effectVelocityRange = new Range(0, 1.0f);
	public bool useOnlyForwardVelocity = true;
	public bool dropToWaterHeight = false;
	public bool projectForwardToPlane = true;
	public float waterHeightOffset = 0.0f;
	public float smoothness = 0;
	public AnimationCurve emissionFromVelocity = AnimationCurve.Linear(0, 0, 1, 1);
	public AnimationCurve speedFromVelocity = AnimationCurve.Linear(0, 0, 1, 1);
	public AnimationCurve alphaFromVelocity = AnimationCurve.Linear(0, 0, 1, 1);
	public Range effectDepthRange = new Range(-1.0f, 0);
	public float updateVelocityEverySeconds = 0.1f;
	public Color color = Color.white;
	
	private Vector3 velocityV = new Vector3();
	private float lastUpdateTime = 0;
	private Vector3 lastFramePosition;
	/// <summary>
	/// Base values recorded in Enable; each rescale starts from them, so factors never compound
	/// across updates.
	/// </summary>
	private Dictionary<Component, Vector3> originalLocalPosition = new Dictionary<Component, Vector3>();
	private Dictionary<Component, Quaternion> originalLocalRotation = new Dictionary<Component, Quaternion>();
	private Dictionary<ParticleEmitter, float> baseParticleMinEmission = new Dictionary<ParticleEmitter, float>();
	private Dictionary<ParticleEmitter, float> baseParticleMaxEmission = new Dictionary<ParticleEmitter, float>();
	private Dictionary<ParticleEmitter, Vector3> baseParticleLocalVelocity = new Dictionary<ParticleEmitter, Vector3>();
	private Dictionary<ParticleEmitter, Vector3> baseParticleWorldVelocity = new Dictionary<ParticleEmitter, Vector3>();
	private Dictionary<ParticleSystem, float> baseParticleSystemEmission= new Dictionary<ParticleSystem, float>();
	private Dictionary<ParticleSystem, float> baseParticleSystemSpeed = new Dictionary<ParticleSystem, float>();
	private Dictionary<ParticleSystem, Color> baseParticleSystemColor = new Dictionary<ParticleSystem, Color>();


	/// <summary>
	/// Emitters and systems must be assigned before this runs, because later steps look up the
	/// values recorded here.
	/// </summary>
	protected override void Enable()
	{
		base.Enable();
		lastFramePosition = transform.position;
		baseParticleMinEmission.Clear();
		baseParticleMaxEmission.Clear();
		baseParticleLocalVelocity.Clear();
		baseParticleWorldVelocity.Clear();
		baseParticleSystemEmission.Clear();
		baseParticleSystemSpeed.Clear();
		baseParticleSystemColor.Clear();
		foreach (ParticleEmitter pe in controlledParticleEmitters)
		{
			if (!pe)
				continue;
			originalLocalPosition[pe] = pe.transform.localPosition;
			originalLocalRotation[pe] = pe.transform.localRotation;
			baseParticleMinEmission[pe] = pe.minEmission;
			baseParticleMaxEmission[pe] = pe.maxEmission;
			baseParticleLocalVelocity[pe] = pe.localVelocity;
			baseParticleWorldVelocity[pe] = pe.worldVelocity;
		}
		foreach (ParticleSystem ps in controlledParticleSystems)
		{
			if (ps)
			{
				originalLocalPosition[ps] = ps.transform.localPosition;
				originalLocalRotation[ps] = ps.transform.localRotation;
				baseParticleSystemEmission[ps] = ps.emissionRate;
				baseParticleSystemSpeed[ps] = ps.startSpeed;
				baseParticleSystemColor[ps] = ps.startColor;
			}
		}
	}

	WaterHeightSensor sensor = new WaterHeightSensor();

	/// <summary>
	/// Positive below the surface: surface height 0 at y -0.5 gives 0.5; without water the result
	/// is 0.
	/// </summary>
	protected float GetWaterDepth()
	{
		if (!FluidVolume.water)
			return 0;
		return sensor.getHeight(transform.position) - transform.position.y;
	}

	public override void Behave(GameObject controlledObject)
	{
		base.Behave(controlledObject);
		if (!FluidVolume.water)
		{
			return;
		}
		// Restoring the original local position first makes each snap start from the authored
		// offset rather than last frame's snapped spot; only y is then changed.
		if (dropToWaterHeight)
		{
			foreach (ParticleEmitter pe in controlledParticleEmitters)
			{
				if (!pe || originalLocalPosition == null || !originalLocalPosition.ContainsKey(pe))
				{
					continue;
				}
				pe.transform.localPosition = originalLocalPosition[pe];
				var height = sensor.getHeight(pe.transform.position);
				pe.transform.position =
					new Vector3(pe.transform.position.x, height + waterHeightOffset, pe.transform.position.z);
			}

			foreach (var ps in controlledParticleSystems)
			{
				if (!ps || originalLocalPosition == null || !originalLocalPosition.ContainsKey(ps))
				{
					continue;
				}
				ps.transform.localPosition = originalLocalPosition[ps];
				var height = sensor.getHeight(ps.transform.position);
				ps.transform.position =
					new Vector3(ps.transform.position.x, height + waterHeightOffset, ps.transform.position.z);
			}
		}

		// Restores the authored rotation, then turns forward onto the horizontal plane so splashes
		// leave level.
		if (projectForwardToPlane)
		{
			foreach (ParticleEmitter pe in controlledParticleEmitters)
			{
				if (!pe || originalLocalRotation == null || !originalLocalRotation.ContainsKey(pe))
					continue;
				pe.transform.localRotation = originalLocalRotation[pe];
				var pf = Math3d.ProjectVectorOnPlane(Vector3.up, pe.transform.forward);
				pe.transform.LookAt(pe.transform.position + pf, Vector3.up);
			}
			foreach (ParticleSystem ps in controlledParticleSystems)
			{
				if (!ps || originalLocalRotation == null || !originalLocalRotation.ContainsKey(ps))
					continue;
				ps.transform.localRotation = originalLocalRotation[ps];
				var pf = Math3d.ProjectVectorOnPlane(Vector3.up, ps.transform.forward);
				ps.transform.LookAt(ps.transform.position + pf, Vector3.up);
			}
		}

		// Runs only once per updateVelocityEverySeconds; between updates the factors stay as they
		// were.
		if (Time.time >= lastUpdateTime + updateVelocityEverySeconds)
		{
			// Average speed since the last update, blended with the old value by smoothness (0
			// keeps only the new one): 1 m in 0.1 s gives 10 m/s.
			velocityV = Vector3.Lerp((transform.position - lastFramePosition) / (Time.time - lastUpdateTime),
				velocityV, smoothness);
			if (!debugOverrideVelocity)
			{
				// Forward-only velocity is signed, so moving backwards yields a negative value.
				velocity = useOnlyForwardVelocity
					? Vector3.Dot(velocityV, transform.forward)
					: velocityV.magnitude;
			}

			lastFramePosition = transform.position;

			lastUpdateTime = Time.time;
			depth = GetWaterDepth();
			depthFactor = effectDepthRange.NormalizedValue(depth);
			// Velocity uses the variant without a limit, while depth uses NormalizedValue.
			float nVelocity = effectVelocityRange.NormalizedValueWithoutLimit(velocity);
			emissionFactor = emissionFromVelocity.Evaluate(nVelocity);
			speedFactor = speedFromVelocity.Evaluate(nVelocity);
			alphaFactor = alphaFromVelocity.Evaluate(nVelocity);

			// Start color is the base color times this color, times the global splash color when a
			// WaterConfig exists, with alpha also scaled by alphaFactor.
			var setColor = color;
			if (WaterConfig.Instance)
				setColor *= WaterConfig.Instance.splashParticlesColor;
			setColor.a *= alphaFactor;

			foreach (ParticleEmitter pe in controlledParticleEmitters)
			{
				if (!pe)
					continue;
				// Indexes the dictionaries directly, so every emitter listed here must have been
				// recorded in Enable.
				pe.minEmission = baseParticleMinEmission[pe] * emissionFactor * depthFactor;
				pe.maxEmission = baseParticleMaxEmission[pe] * emissionFactor * depthFactor;
				pe.localVelocity = baseParticleLocalVelocity[pe] * speedFactor * depthFactor;
				pe.worldVelocity = baseParticleWorldVelocity[pe] * speedFactor * depthFactor;
			}

			foreach (ParticleSystem ps in controlledParticleSystems)
			{
				if (!ps)
					continue;
				// Each setting of a particle system changes only when a base value was recorded
				// for it.
				if (baseParticleSystemEmission.ContainsKey(ps))
					ps.emissionRate = baseParticleSystemEmission[ps] * emissionFactor * depthFactor;
				if (baseParticleSystemSpeed.ContainsKey(ps))
					ps.startSpeed = baseParticleSystemSpeed[ps] * speedFactor * depthFactor;
				if (baseParticleSystemColor.ContainsKey(ps))
					ps.startColor = baseParticleSystemColor[ps] * setColor;
			}
		}
	}
}
