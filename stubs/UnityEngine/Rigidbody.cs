// Stand-in for the Unity engine (UnityEngine): Rigidbody, integrated once per fixed step (no collisions).
using System;

namespace UnityEngine
{
	public enum ForceMode
	{
		Force = 0,
		Acceleration = 5,
		Impulse = 1,
		VelocityChange = 2
	}

	public enum RigidbodyInterpolation
	{
		None = 0,
		Interpolate = 1,
		Extrapolate = 2
	}

	/// <summary>
	/// A body moved by the forces and torques added during a fixed step. The engine loop calls
	/// StepAll after FixedUpdate; nothing collides.
	/// </summary>
	public class Rigidbody : Component
	{
		private Vector3 velocityValue;
		private Vector3 angularVelocityValue;
		private float massValue = 1f;
		private float dragValue;
		private float angularDragValue = 0.05f;
		private bool useGravityValue = true;
		private bool isKinematicValue;
		private bool freezeRotationValue;
		private bool detectCollisionsValue = true;
		private bool centerOfMassSet;
		private Vector3 centerOfMassValue;
		private bool inertiaTensorSet;
		private Vector3 inertiaTensorValue;
		private Quaternion inertiaTensorRotationValue = Quaternion.identity;
		private RigidbodyInterpolation interpolationValue;
		private float maxAngularVelocityValue = 7f;
		private int solverIterationCountValue = 6;
		private bool useConeFrictionValue;
		private float sleepVelocityValue = 0.15f;
		private float sleepAngularVelocityValue = 0.14f;

		// Accumulated during the step: forces and torques (per second), impulses (at once).
		private Vector3 forceSum;
		private Vector3 impulseSum;
		private Vector3 torqueSum;
		private Vector3 angularImpulseSum;

		public Vector3 velocity { get { return velocityValue; } set { velocityValue = value; } }
		/// <summary>Radians per second, in world space.</summary>
		public Vector3 angularVelocity { get { return angularVelocityValue; } set { angularVelocityValue = value; } }
		public float mass { get { return massValue; } set { massValue = value; } }
		public float drag { get { return dragValue; } set { dragValue = value; } }
		public float angularDrag { get { return angularDragValue; } set { angularDragValue = value; } }
		public bool useGravity { get { return useGravityValue; } set { useGravityValue = value; } }
		public bool isKinematic { get { return isKinematicValue; } set { isKinematicValue = value; } }
		public bool freezeRotation { get { return freezeRotationValue; } set { freezeRotationValue = value; } }
		public bool detectCollisions { get { return detectCollisionsValue; } set { detectCollisionsValue = value; } }
		public RigidbodyInterpolation interpolation { get { return interpolationValue; } set { interpolationValue = value; } }
		public float maxAngularVelocity { get { return maxAngularVelocityValue; } set { maxAngularVelocityValue = value; } }
		public int solverIterationCount { get { return solverIterationCountValue; } set { solverIterationCountValue = value; } }
		public bool useConeFriction { get { return useConeFrictionValue; } set { useConeFrictionValue = value; } }
		public float sleepVelocity { get { return sleepVelocityValue; } set { sleepVelocityValue = value; } }
		public float sleepAngularVelocity { get { return sleepAngularVelocityValue; } set { sleepAngularVelocityValue = value; } }

		public Vector3 position { get { return transform.position; } set { transform.position = value; } }
		public Quaternion rotation { get { return transform.rotation; } set { transform.rotation = value; } }

		/// <summary>
		/// Relative to the transform's position, in its rotated (unscaled) frame. Until set: the centre
		/// of the collider on this object, else zero.
		/// </summary>
		public Vector3 centerOfMass
		{
			get
			{
				if (centerOfMassSet)
				{
					return centerOfMassValue;
				}
				Collider c = GetComponent<Collider>();
				return c != null ? Vector3.Scale(c.LocalBounds().center, transform.lossyScale) : Vector3.zero;
			}
			set
			{
				centerOfMassValue = value;
				centerOfMassSet = true;
			}
		}

		public Vector3 worldCenterOfMass { get { return transform.position + transform.rotation * centerOfMass; } }

		/// <summary>
		/// Diagonal inertia in the body's frame. Until set: a solid box of this mass the size of the
		/// collider on this object, else mass × (1/6, 1/6, 1/6) (a unit cube).
		/// </summary>
		public Vector3 inertiaTensor
		{
			get
			{
				if (inertiaTensorSet)
				{
					return inertiaTensorValue;
				}
				Collider c = GetComponent<Collider>();
				if (c == null)
				{
					return Vector3.one * (massValue / 6f);
				}
				Vector3 s = Vector3.Scale(c.LocalBounds().size, transform.lossyScale);
				float k = massValue / 12f;
				return new Vector3(k * (s.y * s.y + s.z * s.z), k * (s.x * s.x + s.z * s.z), k * (s.x * s.x + s.y * s.y));
			}
			set
			{
				inertiaTensorValue = value;
				inertiaTensorSet = true;
			}
		}

		public Quaternion inertiaTensorRotation { get { return inertiaTensorRotationValue; } set { inertiaTensorRotationValue = value; } }

		public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
		{
			switch (mode)
			{
				case ForceMode.Force:
					forceSum += force;
					break;
				case ForceMode.Acceleration:
					forceSum += force * massValue;
					break;
				case ForceMode.Impulse:
					impulseSum += force;
					break;
				case ForceMode.VelocityChange:
					impulseSum += force * massValue;
					break;
			}
		}

		/// <summary>Adds the force at its centre of mass and (position − worldCenterOfMass) × force as torque.</summary>
		public void AddForceAtPosition(Vector3 force, Vector3 position, ForceMode mode = ForceMode.Force)
		{
			AddForce(force, mode);
			AddWorldTorque(Vector3.Cross(position - worldCenterOfMass, force), mode);
		}

		/// <summary>Adds a torque given in the body's local axes.</summary>
		public void AddRelativeTorque(Vector3 torque, ForceMode mode = ForceMode.Force)
		{
			AddWorldTorque(transform.rotation * torque, mode);
		}

		private void AddWorldTorque(Vector3 torque, ForceMode mode)
		{
			switch (mode)
			{
				case ForceMode.Force:
					torqueSum += torque;
					break;
				case ForceMode.Acceleration:
					torqueSum += WorldInertia(torque, false);
					break;
				case ForceMode.Impulse:
					angularImpulseSum += torque;
					break;
				case ForceMode.VelocityChange:
					angularImpulseSum += WorldInertia(torque, false);
					break;
			}
		}

		/// <summary>Applies the inertia tensor (or its inverse) to a world-space vector.</summary>
		private Vector3 WorldInertia(Vector3 v, bool inverse)
		{
			Quaternion frame = transform.rotation * inertiaTensorRotationValue;
			Vector3 local = Quaternion.Inverse(frame) * v;
			Vector3 i = inertiaTensor;
			if (inverse)
			{
				i = new Vector3(i.x > 0f ? 1f / i.x : 0f, i.y > 0f ? 1f / i.y : 0f, i.z > 0f ? 1f / i.z : 0f);
			}
			return frame * Vector3.Scale(i, local);
		}

		/// <summary>One fixed step of every active, non-kinematic body (called by the engine loop).</summary>
		internal static void StepAll(float dt)
		{
			foreach (Object o in Object.FindObjectsOfType(typeof(Rigidbody)))
			{
				((Rigidbody)o).Step(dt);
			}
		}

		private void Step(float dt)
		{
			if (!isKinematicValue)
			{
				Vector3 gravity = useGravityValue ? Physics.gravity : Vector3.zero;
				velocityValue += (forceSum / massValue + gravity) * dt + impulseSum / massValue;
				velocityValue *= Mathf.Clamp01(1f - dragValue * dt);

				Quaternion rot = transform.rotation;
				Vector3 com = transform.position + rot * centerOfMass;
				if (!freezeRotationValue)
				{
					angularVelocityValue += WorldInertia(torqueSum * dt + angularImpulseSum, true);
					angularVelocityValue *= Mathf.Clamp01(1f - angularDragValue * dt);
					float speed = angularVelocityValue.magnitude;
					if (speed > maxAngularVelocityValue)
					{
						angularVelocityValue *= maxAngularVelocityValue / speed;
						speed = maxAngularVelocityValue;
					}
					if (speed > 0f)
					{
						rot = Quaternion.AngleAxis(speed * dt * (180f / (float)Math.PI), angularVelocityValue / speed) * rot;
					}
				}
				// The body turns about its centre of mass, which moves with the velocity.
				com += velocityValue * dt;
				transform.rotation = rot;
				transform.position = com - rot * centerOfMass;
			}
			forceSum = Vector3.zero;
			impulseSum = Vector3.zero;
			torqueSum = Vector3.zero;
			angularImpulseSum = Vector3.zero;
		}
	}
}
