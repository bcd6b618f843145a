/*
 * Writes this object's velocity and a world-space flow acceleration into its own material
 * instances for the water shaders. Start takes the renderer's instanced materials and sets them up
 * once. Update then refreshes them every updateVelocityEverySeconds and holds InitDisplacement on
 * for the first initFrames frames after each enable. OnDestroy destroys those instances.
 */
using System;
using UnityEngine;

public class WaterInfluence : RTBase
{
	public float updateVelocityEverySeconds = 1f;
	public float smoothness = 0;
	/// <summary>
	/// Speed range normalised into a multiplier when flowVelocityDependent is set.
	/// </summary>
	public Range flowVelocityRange = new Range(0f, 5f);

	public Thruster flowGeneratingThruster;
	/// <summary>
	/// Multiplier applied only when the thruster's power is negative.
	/// </summary>
	public float flowGeneratingThrusterReverseFactor;

	public Vector3 flowAcceleration = Vector3.zero;

	public bool displaceWater = true;
	public bool flowVelocityDependent = false;

	public int initFrames = 5;
	private int framesActive = 0;

	private float lastUpdateTime;
	private Vector3 lastFramePosition;
	private Vector3 velocity;
	private Material[] materials;


	void Start()
	{
		lastFramePosition = transform.position;
		MeshRenderer meshRenderer = renderer as MeshRenderer;
		if (meshRenderer)
		{
			// Renderer.materials returns per-renderer copies, which OnDestroy destroys.
			materials = meshRenderer.materials;
		}
		SkinnedMeshRenderer skinnedMeshRenderer = renderer as SkinnedMeshRenderer;
		if (skinnedMeshRenderer)
		{
			materials = skinnedMeshRenderer.materials;
		}
		SetMaterialParams();
	}

	void OnEnable()
	{
		framesActive = 0;
	}

	private void SetMaterialParams()
	{
		// Average velocity since the last update (unchanged when no time has passed); a smoothness
		// of 0 keeps only the newest value and 1 keeps the old one.
		float elapsed = Time.time - lastUpdateTime;
		velocity = Vector3.Lerp(
			elapsed > 0f ? (transform.position - lastFramePosition) / elapsed : velocity,
			velocity,
			smoothness
		);
		lastFramePosition = transform.position;

		// Power is scaled down by 100000: 50000 gives 0.5, and -50000 with a reverse factor of 0.2
		// gives -0.1. Without a thruster the value is 1.
		float flowThrusterValue = flowGeneratingThruster ? flowGeneratingThruster.currentPower / 100000f : 1f;
		flowThrusterValue *= (flowThrusterValue < 0f ? flowGeneratingThrusterReverseFactor : 1f);

		float flowVelocityValue = flowVelocityDependent ? flowVelocityRange.NormalizedValue(velocity.magnitude) : 1f;
		// flowAcceleration is given in local space and rotated into world space here.
		Vector3 flowAccelerationValue = transform.TransformDirection(flowAcceleration) * flowThrusterValue * flowVelocityValue;

		if (materials != null)
		{
			foreach (Material mat in materials)
			{
				mat.SetVector("Velocity", velocity);
				mat.SetVector("FlowAcceleration", flowAccelerationValue);
				mat.SetFloat("DisplaceWater", displaceWater ? 1 : 0);
				mat.SetFloat("InitDisplacement", framesActive < initFrames ? 1 : 0);
			}
		}
	}

	void Update()
	{
		if (Time.time >= lastUpdateTime + updateVelocityEverySeconds)
		{
			SetMaterialParams();
			lastUpdateTime = Time.time;
		}
		// For the first initFrames frames after enabling, displacement is forced on every frame,
		// and cleared in the frame after, not just at the velocity interval.
		if (framesActive <= initFrames && materials != null)
		{
			foreach (Material mat in materials)
			{
				if (mat != null)
				{
					mat.SetFloat("InitDisplacement", framesActive < initFrames ? 1f : 0f);
				}
			}
		}

		framesActive++;
	}

	void OnDestroy()
	{
		if (materials != null)
		{
			for (int i = 0; i < materials.Length; i++)
			{
				// Destroys the material copies taken in Start.
				RTBase.Kill(ref materials[i]);
			}
		}
	}
}
