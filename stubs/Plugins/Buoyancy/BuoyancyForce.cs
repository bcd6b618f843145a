// Stand-in for the buoyancy package's BuoyancyForce: each fixed step it samples a grid over the
// bottom face of its collider's box and pushes its rigidbody up at every sample that lies below the
// surface of FluidVolume.water (Archimedes' force of the water column above the sample, times
// WeightFactor), with a little damping of the samples' vertical speed so the hull settles.
using UnityEngine;

/// <summary>
/// Makes the rigidbody on this object float on FluidVolume.water.
/// The draught of a flat hull is mass / (density × bottom area × WeightFactor): a larger WeightFactor
/// lifts the hull, a smaller one sinks it (below mass / (density × hull volume) it goes under).
/// </summary>
public class BuoyancyForce : MonoBehaviour
{
	/// <summary>
	/// Fraction of critical damping applied to the vertical speed of submerged samples.
	/// </summary>
	private const float DampingRatio = 0.5f;

	[SerializeField]
	private Collider buoyancyCollider;
	[SerializeField]
	private bool buoyancyColliderSet;

	/// <summary>
	/// Samples across the box, along the collider's local x axis.
	/// </summary>
	public int SamplesX = 4;

	/// <summary>
	/// Samples across the box, along the collider's local z axis.
	/// </summary>
	public int SamplesZ = 4;

	/// <summary>
	/// Multiplies the buoyant force: 1 is Archimedes' force; SinkingTrigger lowers it to sink a ship.
	/// </summary>
	public float WeightFactor = 1f;

	private Collider measuredCollider;
	private Vector3 boxMin;
	private Vector3 boxSize;

	/// <summary>
	/// The collider whose box floats; until one is set, the collider on this object.
	/// Setting null turns the buoyancy off.
	/// </summary>
	public Collider BuoyancyCollider
	{
		get
		{
			return buoyancyColliderSet ? buoyancyCollider : collider;
		}
		set
		{
			buoyancyCollider = value;
			buoyancyColliderSet = true;
		}
	}

	/// <summary>
	/// Takes the collider's box in the frame of its transform (position and rotation, world units):
	/// a box collider's from its box, a mesh collider's from its mesh; any other's from its world
	/// bounds, which is exact when the collider is upright at that moment and larger when it is turned.
	/// </summary>
	private void Measure(Collider hull)
	{
		measuredCollider = hull;
		Vector3 scale = hull.transform.lossyScale;
		BoxCollider boxHull = hull as BoxCollider;
		if (boxHull)
		{
			boxMin = Vector3.Scale(boxHull.center - boxHull.size * 0.5f, scale);
			boxSize = Vector3.Scale(boxHull.size, scale);
			return;
		}
		MeshCollider meshHull = hull as MeshCollider;
		if (meshHull && meshHull.sharedMesh)
		{
			boxMin = Vector3.Scale(meshHull.sharedMesh.bounds.min, scale);
			boxSize = Vector3.Scale(meshHull.sharedMesh.bounds.size, scale);
			return;
		}
		Bounds bounds = hull.bounds;
		Quaternion toLocal = Quaternion.Inverse(hull.transform.rotation);
		Vector3 origin = hull.transform.position;
		Vector3 min = Vector3.zero;
		Vector3 max = Vector3.zero;
		for (int i = 0; i < 8; i++)
		{
			Vector3 corner = new Vector3(
				(i & 1) == 0 ? bounds.min.x : bounds.max.x,
				(i & 2) == 0 ? bounds.min.y : bounds.max.y,
				(i & 4) == 0 ? bounds.min.z : bounds.max.z);
			Vector3 local = toLocal * (corner - origin);
			if (i == 0)
			{
				min = local;
				max = local;
			}
			else
			{
				min = new Vector3(Mathf.Min(min.x, local.x), Mathf.Min(min.y, local.y), Mathf.Min(min.z, local.z));
				max = new Vector3(Mathf.Max(max.x, local.x), Mathf.Max(max.y, local.y), Mathf.Max(max.z, local.z));
			}
		}
		boxMin = min;
		boxSize = max - min;
	}

	void FixedUpdate()
	{
		Rigidbody body = rigidbody;
		FluidVolume fluid = FluidVolume.water;
		Collider hull = BuoyancyCollider;
		if (!body || body.isKinematic || !fluid || !hull)
		{
			return;
		}
		if (hull != measuredCollider)
		{
			Measure(hull);
		}

		int samples = SamplesX * SamplesZ;
		float cellX = boxSize.x / SamplesX;
		float cellZ = boxSize.z / SamplesZ;
		float gravity = -Physics.gravity.y;
		// Force per metre of depth at one sample: the weight of a water column over its cell.
		float stiffness = fluid.density * gravity * cellX * cellZ * WeightFactor;
		// Shares the hull's damping, a fraction of 2·sqrt(k·m) for the whole hull, among the samples.
		float damping = 2f * DampingRatio * Mathf.Sqrt(Mathf.Max(0f, stiffness * samples * body.mass)) / samples;

		Transform frame = hull.transform;
		Vector3 centreOfMass = body.position + body.rotation * body.centerOfMass;
		for (int x = 0; x < SamplesX; x++)
		{
			for (int z = 0; z < SamplesZ; z++)
			{
				Vector3 local = new Vector3(boxMin.x + (x + 0.5f) * cellX, boxMin.y, boxMin.z + (z + 0.5f) * cellZ);
				Vector3 point = frame.position + frame.rotation * local;
				// Once the whole box is under, the displaced water stops growing.
				float depth = Mathf.Min(fluid.GetSurfaceHeight(point) - point.y, boxSize.y);
				if (depth <= 0f)
				{
					continue;
				}
				Vector3 pointVelocity = body.velocity + Vector3.Cross(body.angularVelocity, point - centreOfMass);
				float lift = stiffness * depth - damping * pointVelocity.y;
				body.AddForceAtPosition(new Vector3(0f, lift, 0f), point);
			}
		}
	}
}
