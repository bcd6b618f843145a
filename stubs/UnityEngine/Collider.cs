// Stand-in for the Unity engine (UnityEngine): colliders, as boxes for ray tests (no collision detection).
namespace UnityEngine
{
	[System.Flags]
	public enum CollisionFlags
	{
		None = 0,
		Sides = 1,
		Above = 2,
		Below = 4
	}

	/// <summary>
	/// A collider's shape here is only its box: bounds is the world box around its local box, and
	/// rays are tested against that.
	/// </summary>
	public class Collider : Component
	{
		private bool enabledValue = true;

		public bool enabled { get { return enabledValue; } set { enabledValue = value; } }

		/// <summary>The world-space box around the collider's shape.</summary>
		public Bounds bounds
		{
			get
			{
				Bounds local = LocalBounds();
				Matrix4x4 m = transform.localToWorldMatrix;
				Vector3 c = m.MultiplyPoint(local.center);
				Vector3 e = local.extents;
				Vector3 extents = new Vector3(
					Mathf.Abs(m.m00) * e.x + Mathf.Abs(m.m01) * e.y + Mathf.Abs(m.m02) * e.z,
					Mathf.Abs(m.m10) * e.x + Mathf.Abs(m.m11) * e.y + Mathf.Abs(m.m12) * e.z,
					Mathf.Abs(m.m20) * e.x + Mathf.Abs(m.m21) * e.y + Mathf.Abs(m.m22) * e.z);
				return new Bounds(c, extents * 2f);
			}
		}

		/// <summary>Tests the ray against this collider alone.</summary>
		public bool Raycast(Ray ray, out RaycastHit hitInfo, float distance)
		{
			return Physics.RaycastCollider(this, ray, distance, out hitInfo);
		}

		/// <summary>The shape's box in the transform's local space.</summary>
		internal virtual Bounds LocalBounds()
		{
			return new Bounds(Vector3.zero, Vector3.zero);
		}
	}

	public class BoxCollider : Collider
	{
		private Vector3 centerValue;
		private Vector3 sizeValue = Vector3.one;

		public Vector3 center { get { return centerValue; } set { centerValue = value; } }
		public Vector3 size { get { return sizeValue; } set { sizeValue = value; } }

		internal override Bounds LocalBounds()
		{
			return new Bounds(centerValue, sizeValue);
		}
	}

	public class SphereCollider : Collider
	{
		private Vector3 centerValue;
		private float radiusValue = 0.5f;

		public Vector3 center { get { return centerValue; } set { centerValue = value; } }
		public float radius { get { return radiusValue; } set { radiusValue = value; } }

		internal override Bounds LocalBounds()
		{
			return new Bounds(centerValue, Vector3.one * (2f * radiusValue));
		}
	}

	public class CapsuleCollider : Collider
	{
		private Vector3 centerValue;
		private float radiusValue = 0.5f;
		private float heightValue = 2f;
		private int directionValue = 1;

		public Vector3 center { get { return centerValue; } set { centerValue = value; } }
		public float radius { get { return radiusValue; } set { radiusValue = value; } }
		public float height { get { return heightValue; } set { heightValue = value; } }
		/// <summary>The axis of the capsule: 0 = x, 1 = y, 2 = z.</summary>
		public int direction { get { return directionValue; } set { directionValue = value; } }

		internal override Bounds LocalBounds()
		{
			return CapsuleBounds(centerValue, radiusValue, heightValue, directionValue);
		}

		internal static Bounds CapsuleBounds(Vector3 center, float radius, float height, int direction)
		{
			float d = 2f * radius;
			float length = Mathf.Max(height, d);
			Vector3 size = new Vector3(direction == 0 ? length : d, direction == 1 ? length : d, direction == 2 ? length : d);
			return new Bounds(center, size);
		}
	}

	public class MeshCollider : Collider
	{
		private Mesh sharedMeshValue;

		public Mesh sharedMesh { get { return sharedMeshValue; } set { sharedMeshValue = value; } }

		internal override Bounds LocalBounds()
		{
			return sharedMeshValue != null ? sharedMeshValue.bounds : base.LocalBounds();
		}
	}

	/// <summary>An upright capsule (height 2, radius 0.5) that moves without colliding.</summary>
	public class CharacterController : Collider
	{
		private bool detectCollisionsValue = true;

		public bool detectCollisions { get { return detectCollisionsValue; } set { detectCollisionsValue = value; } }

		/// <summary>Moves the transform by the motion; nothing is hit.</summary>
		public CollisionFlags Move(Vector3 motion)
		{
			transform.position += motion;
			return CollisionFlags.None;
		}

		internal override Bounds LocalBounds()
		{
			return CapsuleCollider.CapsuleBounds(Vector3.zero, 0.5f, 2f, 1);
		}
	}
}
