// Stand-in for the Unity engine (UnityEngine): Physics (gravity, ray casts against collider boxes) and RaycastHit.
using System.Collections.Generic;

namespace UnityEngine
{
	public struct RaycastHit
	{
		private Vector3 pointValue;
		private Vector3 normalValue;
		private float distanceValue;
		private Collider colliderValue;

		public Vector3 point { get { return pointValue; } set { pointValue = value; } }
		/// <summary>The outward normal of the box face that was hit.</summary>
		public Vector3 normal { get { return normalValue; } set { normalValue = value; } }
		public float distance { get { return distanceValue; } set { distanceValue = value; } }
		public Collider collider { get { return colliderValue; } }

		internal RaycastHit(Vector3 point, Vector3 normal, float distance, Collider collider)
		{
			pointValue = point;
			normalValue = normal;
			distanceValue = distance;
			colliderValue = collider;
		}
	}

	/// <summary>
	/// Rays are tested against the world bounds of the enabled colliders on active objects whose layer
	/// is in the mask. As in the engine, a collider that contains the ray's origin is not hit.
	/// </summary>
	public static class Physics
	{
		public const int IgnoreRaycastLayer = 4;
		public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;
		public const int AllLayers = -1;

		private static Vector3 gravityValue = new Vector3(0f, -9.81f, 0f);

		public static Vector3 gravity { get { return gravityValue; } set { gravityValue = value; } }

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			RaycastHit[] hits = RaycastAll(ray, distance, layerMask);
			hitInfo = hits.Length > 0 ? hits[0] : new RaycastHit();
			return hits.Length > 0;
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			return Raycast(new Ray(origin, direction), out hitInfo, distance, layerMask);
		}

		/// <summary>Every hit along the ray, nearest first.</summary>
		public static RaycastHit[] RaycastAll(Ray ray, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			List<RaycastHit> hits = new List<RaycastHit>();
			foreach (Object o in Object.FindObjectsOfType(typeof(Collider)))
			{
				Collider c = (Collider)o;
				RaycastHit hit;
				if (c.enabled && ((1 << c.gameObject.layer) & layerMask) != 0 && RaycastCollider(c, ray, distance, out hit))
				{
					hits.Add(hit);
				}
			}
			hits.Sort((a, b) => a.distance.CompareTo(b.distance));
			return hits.ToArray();
		}

		/// <summary>The ray against one collider's world bounds.</summary>
		internal static bool RaycastCollider(Collider collider, Ray ray, float maxDistance, out RaycastHit hit)
		{
			hit = new RaycastHit();
			Bounds b = collider.bounds;
			Vector3 o = ray.origin;
			Vector3 d = ray.direction;
			Vector3 min = b.min;
			Vector3 max = b.max;
			bool inside = o.x > min.x && o.x < max.x && o.y > min.y && o.y < max.y && o.z > min.z && o.z < max.z;
			float distance;
			if (inside || d.sqrMagnitude == 0f || !b.IntersectRay(ray, out distance) || distance > maxDistance)
			{
				return false;
			}
			// The face hit is the one on the axis whose slab the ray enters last.
			Vector3 normal = Vector3.zero;
			float entry = float.NegativeInfinity;
			EnterSlab(o.x, d.x, min.x, max.x, new Vector3(1f, 0f, 0f), ref entry, ref normal);
			EnterSlab(o.y, d.y, min.y, max.y, new Vector3(0f, 1f, 0f), ref entry, ref normal);
			EnterSlab(o.z, d.z, min.z, max.z, new Vector3(0f, 0f, 1f), ref entry, ref normal);
			hit = new RaycastHit(ray.GetPoint(distance), normal, distance, collider);
			return true;
		}

		private static void EnterSlab(float o, float d, float min, float max, Vector3 axis, ref float entry, ref Vector3 normal)
		{
			if (d == 0f)
			{
				return;
			}
			float t = ((d > 0f ? min : max) - o) / d;
			if (t > entry)
			{
				entry = t;
				normal = d > 0f ? -axis : axis;
			}
		}
	}
}
