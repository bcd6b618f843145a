/*
 * Applies drag-style fluid forces to a rigidbody each physics step, either from one point using
 * areaForward or from a grid of rays cast through a mesh collider where each hit adds a force
 * scaled by its share of the area. FixedUpdate clears the debug counters, picks the path, and then
 * derives the water fraction. CalcForceArray finds hit points and normals and a water height, then
 * hands each one to CalcForce. CalcForce picks water or air by comparing the point with that
 * height, builds the relative flow from velocity, wind and stream, and pushes the body at that
 * point.
 */
using UnityEngine;

public class GliderPhysics : RTBase {

	public bool useCollider = true;

	public int samplesX = 8;
	public int samplesY = 8;
	public float areaForward = 280;

	public bool calculateWaterHeightPerRay = true;

	public float cw = 0.1f;
	public float airDensity = 1.2041f;
	public float waterDensity = 1025f; // same density as FluidVolume> Same as BuoyancyForce
	public bool useWaterFluidDensity = true;

	public Rigidbody body;
	public MeshCollider collider;

	public RudderControl rudder;
	public bool rotateGliderphysics = false;
	public bool rotateGliderphysicsWhileTurning = false;

	public float overallFactor = 1;
	public Vector3 forceFactor = Vector3.one;
	public Vector3 debugScaleLocalAndForceFactor;
	public float sampleXOffset = 0;
	public float sampleYOffset = 0;
	public float sampleXOffsetFactor = 1;
	public float sampleYOffsetFactor = 1;

	public float waterResistenceFactor = 1;
	public float airResistenceFactor = 1;
	public float windFactor = 1;
	public float waterStreamFactor = 1;

	[System.NonSerialized]
	public int debugForcesTotal = 0;
	[System.NonSerialized]
	public int debugForcesMiss = 0;

	[System.NonSerialized]
	public int debugForcesInAir = 0;
	[System.NonSerialized]
	public int debugForcesInWater = 0;

	[System.NonSerialized]
	public float debugForcesSum = 0;

	[System.NonSerialized]
	public float debugForcesInAirSum = 0;
	[System.NonSerialized]
	public float debugForcesInWaterSum = 0;
	[System.NonSerialized]
	public float debugForcesWaterFraction = 0;

	public bool debugShowPressure = false;
	public bool debugShowForces = false;

	Vector3 lastPos;
	/// <summary>
	/// Shared sensor, used for the single-point path and for the one height taken when per-ray
	/// heights are off.
	/// </summary>
	private WaterHeightSensor sensor = new WaterHeightSensor();
	/// <summary>
	/// One sensor per grid cell, indexed y*samplesX+x.
	/// </summary>
	WaterHeightSensor[] sensors;

	// Use this for initialization
	void Start () {
		lastPos = transform.position;
	}

	void CalcForce(Vector3 position, Vector3 gliderNormal, float waterHeight, Vector3 velo, float area) {

		// Returning here adds no force and bumps no debug counter.
		if(!FluidVolume.water) return;

		float density = useWaterFluidDensity? FluidVolume.water.density : waterDensity;
		bool inWater = position.y < waterHeight;
		float fluidDensity = inWater
			? density
			: airDensity;

		// calculate velocity difference
		#region velocity
		Quaternion windRotation = Wind.getWindRotation();
		Vector3 windVelocity = windRotation * WaterConfig.Instance.streamSpeed;
		Vector3 airVelocity = Wind.Instance? Wind.Instance.transform.forward*Wind.Instance.power : Vector3.zero;
		Vector3 relVelocity = inWater?
			-velo*waterResistenceFactor + windVelocity*waterStreamFactor :
			-velo*airResistenceFactor + airVelocity*windFactor;
		#endregion

		// calculate angle between surface normal and velocity
		float dot =  Mathf.Max(0, Vector3.Dot(-gliderNormal, relVelocity.normalized));

		// calculate drag equation
		Vector3 forceDirection = dot*-gliderNormal;
		// Drag equation, with the force scaled by dot and the squared speed. For example, 10 m/s
		// head-on in air with cw 0.1 and area 1 gives 0.1*1*0.5*1.2041*100 ≈ 6.02.
		Vector3 force = forceDirection * cw * area * 0.5f * fluidDensity * relVelocity.sqrMagnitude;

		// aply rotation of transform onto force vector
		Vector3 localForce = Quaternion.Inverse(body.transform.rotation) *  force;
		// forceFactor scales the force per axis of the body's local frame, then it is rotated back
		// to world space.
		force = body.transform.rotation * Vector3.Scale(localForce, forceFactor) * overallFactor;

		body.AddForceAtPosition(force, position);

		if(debugBase.debug && debugShowForces)
			Debug.DrawRay(position, -force);
		debugForcesSum += force.magnitude;
		debugForcesTotal++;
		if(inWater) {
			debugForcesInWater++;
			debugForcesInWaterSum += force.magnitude;
		} else {
			debugForcesInAir++;
			debugForcesInAirSum += force.magnitude;
		}
	}

	void CalcForceArray (Vector3 velo) {
		if(!collider) return;
		if(!WaterConfig.Instance) return;

		Bounds b = collider.sharedMesh.bounds;
		// maxExtend is the largest distance from the mesh origin on any axis. X and Z are widened
		// symmetrically to at least ±maxExtend, and Y is left alone. For example, x -1..3 and z
		// -2..2 both become -3..3.
		var maxExtend = Mathf.Max( new float[] { -b.min.x, b.max.x, -b.min.y, b.max.y, -b.min.z, b.max.z } );
		b.min = new Vector3( Mathf.Min( b.min.x, -maxExtend ), b.min.y, Mathf.Min( b.min.z, -maxExtend ) );
		b.max = new Vector3( Mathf.Max( b.max.x, maxExtend ), b.max.y, Mathf.Max( b.max.z, maxExtend ) );

		// Rebuilt only when the sample count changes, so sensors keep their state between steps.
		if(sensors == null || sensors.Length != samplesX*samplesY) {
			sensors = new WaterHeightSensor[samplesX*samplesY];
			for(int x = 0; x < samplesX; x++)
				for(int y = 0; y < samplesY; y++)
					sensors[y*samplesX+x] = new WaterHeightSensor();
		}

		// collider must be on x/y, Z-Axis is the direction of gravity and force
		Vector3 min = b.min;
		float xStep = b.size.x*sampleXOffsetFactor / samplesX;
		float yStep = b.size.y*sampleYOffsetFactor / samplesY;
		// Uses the unscaled bounds size, so the offset factors do not change the area per sample.
		// For example, 6x1 bounds with 8x8 samples gives 6/64 ≈ 0.094.
		float sampleArea = (b.size.x*b.size.y) / (samplesX*samplesY);

		Transform t = collider.transform;
		Vector3 front = Math3d.ProjectVectorOnPlane(Vector3.up, t.forward);

		// calculate velocity difference
		#region velocity
		Quaternion windRotation = Wind.getWindRotation();
		Vector3 windVelocity = windRotation * WaterConfig.Instance.streamSpeed;
		Vector3 airVelocity = Wind.Instance? Wind.Instance.transform.forward*Wind.Instance.power : Vector3.zero;
		// This value only orients the ray grid; CalcForce recomputes the flow from velo for each
		// hit.
		Vector3 relVelocity =  -velo*airResistenceFactor + airVelocity*windFactor;
		relVelocity = Math3d.ProjectVectorOnPlane(Vector3.up, relVelocity); // we work with a ortho normalized system...
		// Near-zero flow has no usable direction, so the glider's flattened backward axis stands
		// in.
		if(relVelocity.magnitude < 0.1f)
			relVelocity = -front;
		#endregion

		Quaternion rotation;
		if(rotateGliderphysics) {
			rotation = Quaternion.FromToRotation(Vector3.forward, relVelocity.normalized);
		} else if(rotateGliderphysicsWhileTurning && rudder && (rudder.Value < -0.1f  || rudder.Value > 0.1f)) {

			rotation = Quaternion.FromToRotation(Vector3.forward, relVelocity.normalized);
		} else {
			// calculate rotation of glider
			rotation = body.rotation;
		}


		float waterHeight = 0;
		if(!calculateWaterHeightPerRay) {
			// One ray from the grid origin column supplies the water height for every sample. If
			// it misses, the height stays 0.
			Vector3 p = new  Vector3(0, 0, min.z-1f);
			Vector3 p0 = t.position + rotation*p;
			Ray r0 = new Ray(p0, rotation*Vector3.forward);
			RaycastHit hit;
			if ( collider.Raycast( r0, out hit, b.size.z+1 ) ) {
				waterHeight = sensor.getHeight(hit.point);
			}
		}

		for(int x = 0; x < samplesX; x++) {
			for(int y = 0; y < samplesY; y++) {
				// Cell centres get the extra offsets and start at z = min.z-1. With a length of
				// size.z+1, each ray reaches max.z.
				Vector3  offset = new Vector3(xStep*(x+.5f) + sampleXOffset, yStep*(y+.5f) + sampleYOffset, -1);
				Vector3 p = min + offset;

				// Grid points are rotated about the collider position but not scaled by its
				// transform.
				p = t.position + rotation*p;
				Ray r = new Ray(p, (rotation*Vector3.forward));

				// cast ray
				RaycastHit hit;

				if ( collider.Raycast( r, out hit, b.size.z+1 ) ) {

					#region WaterHeight
					if(calculateWaterHeightPerRay) {
						WaterHeightSensor sensor = sensors[y*samplesX + x];
						waterHeight = sensor.getHeight(hit.point);
					}
					#endregion WaterHeight

					Vector3 normal = hit.normal;

					Vector3 position = hit.point;

					CalcForce(position, normal, waterHeight, velo, sampleArea);
				} else {
					// Misses count toward the total, so total minus misses gives the number of
					// forces applied.
					debugForcesTotal++;
					debugForcesMiss++;
				}
			}
		}
	}

	void FixedUpdate () {
		if(!body) return;
		if(body.isKinematic) return;

		Vector3 normal = transform.forward;
		Vector3 velo = body.velocity;

		debugForcesSum = 0;
		debugForcesTotal = 0;
		debugForcesMiss =0;
		debugForcesInAir =0;
		debugForcesInWater =0;
		debugForcesInAirSum =0;
		debugForcesInWaterSum =0;

		if(useCollider) CalcForceArray(velo);
		else {
			float waterHeight = sensor.getHeight(transform.position);
			CalcForce(transform.position, normal, waterHeight , velo, areaForward);
		}

		// When no force was added, this is 0/0 and gives NaN.
		debugForcesWaterFraction = debugForcesInWaterSum / (debugForcesInAirSum + debugForcesInWaterSum);
	}

	void OnDrawGizmos() {
		// draw global bounds
		Gizmos.matrix = Matrix4x4.TRS(transform.position, transform.rotation, transform.lossyScale);
		// Draws a cube that is flat in Z at the object, using its position, rotation and world
		// scale.
		Gizmos.DrawCube(Vector3.zero, new Vector3(1,1,0));
	}
}
