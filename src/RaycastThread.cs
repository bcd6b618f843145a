/*
 * Answers ray queries against one MeshCollider's mesh, either directly or on a single worker
 * thread shared through static fields by every instance. Threaded callers add Raycast objects to a
 * queue during a frame. The first threaded call in each new frame copies the worker's finished
 * results into the previous batch's objects, sends the queued rays as the next batch and wakes the
 * worker through the AutoResetEvent. Threaded answers therefore arrive one dispatch late, and
 * hasWork and working mark a batch in progress.
 */
using System.Collections.Generic;
using System.Threading;
using UnityEngine;

public class Raycast
{
	public Ray ray;
	public float maxDistance;
	public bool hit;
	public Vector3 hitPoint;
	public float hitDistance = float.PositiveInfinity; 
}

public class RaycastThread : RTBase
{
	private const float epsilon = 0.00001f;
	public MeshCollider collider;
	private static RaycastingThread calculator;
	private static Thread thread;
	/// <summary>
	/// Worker-side state: inputs are in the mesh's local space, outputs share their indices, and
	/// matrix maps hits back to world space.
	/// </summary>
	public class RaycastingThread
	{
		public Vector3[] verts;
		public int[] tris;
		public Vector3[] inOrigin = new Vector3[0];
		public Vector3[] inDir = new Vector3[0];
		public Vector3[] outHitPoint = new Vector3[0];
		public bool[] outHit = new bool[0];
		public float[] outHitDistance = new float[0];
		public int rayCount;
		public Matrix4x4 matrix;
		public bool running;
		public bool hasWork;
		public bool working;

		/// <summary>
		/// Möller–Trumbore test against every triangle, keeping the nearest hit with t of zero or
		/// more; t counts lengths of dir, so it is a distance only when dir has unit length.
		/// </summary>
		private bool raycast(Vector3 origin, Vector3 dir, ref Vector3 hitPoint, ref float hitDistance)
		{
			hitDistance = float.PositiveInfinity;
			for (int i = 0, l = tris.Length / 3; i < l; i++)
			{
				Vector3 v0 = verts[tris[i * 3]];
				Vector3 e1 = verts[tris[i * 3 + 1]] - v0;
				Vector3 e2 = verts[tris[i * 3 + 2]] - v0;
				Vector3 p = Vector3.Cross(dir, e2);
				float a = Vector3.Dot(e1, p);
				// A near-zero determinant means the ray runs parallel to the triangle's plane.
				if (a > -epsilon && a < epsilon)
					continue;
				float f = 1 / a;
				Vector3 s = origin - v0;
				float u = f * Vector3.Dot(s, p);
				// u and v are barycentric coordinates; u outside 0..1, v below 0 or u + v above 1
				// puts the crossing outside the triangle.
				if (u < 0 || u > 1)
					continue;
				Vector3 q = Vector3.Cross(s, e1);
				float v = f * Vector3.Dot(dir, q);
				if (v < 0 || u + v > 1)
					continue;
				// At this stage we can compute t to find out where the intersection point is on the line.
				float t = f * Vector3.Dot(e2, q);
				if (t < 0)
					continue;
				if (t >= hitDistance)
					continue;
				hitDistance = t;
				// ray intersection
			}
			if (hitDistance == float.PositiveInfinity)
				return false;
			hitPoint = origin + hitDistance * dir;
			return true;
		}

		public void calculate()
		{
			if (!hasWork)
				return;
			working = true;
			// Output arrays only grow, and only when the inputs have outgrown them.
			if (outHitPoint.Length < inOrigin.Length)
			{
				outHitPoint = new Vector3[inOrigin.Length];
				outHit = new bool[inOrigin.Length];
				outHitDistance = new float[inOrigin.Length];
			}
			for (int i = 0; i < rayCount; i++)
			{
				outHit[i] = raycast(inOrigin[i], inDir[i], ref outHitPoint[i], ref outHitDistance[i]);
			}
			working = false;
			hasWork = false;
		}

		public void run()
		{
			running = true;
			while (running)
			{
				calculate();
				// Blocks until updateCpuThreadParams signals a new batch.
				newWorkHandle.WaitOne();
			}
		}

		public void stop()
		{
			running = false;
		}
	}
	public static List<Raycast> renderedRaycasts = new List<Raycast>();
	public static List<Raycast> raycasts = new List<Raycast>();
	public static AutoResetEvent newWorkHandle = new AutoResetEvent(false);
	private static int lastRenderedFrame = -1;
	public bool switchable = false;
	public bool useThread = true;

	public void updateCpuThreadParams(RaycastingThread calculator)
	{
		// While the worker is busy, this frame is skipped: queued rays keep waiting and the last
		// results stay where they are.
		if (calculator.working || calculator.hasWork)
		{
			Debug.LogWarning("RaycastingThread still working! "+Time.frameCount);
			return;
		}
		// The mesh is copied once per worker, so later mesh edits are not seen by it.
		if (calculator.tris == null)
		{
			calculator.verts = this.collider.sharedMesh.vertices;
			calculator.tris = this.collider.sharedMesh.triangles;
		}
		var count = raycasts.Count;
		if (calculator.inOrigin == null || calculator.inOrigin.Length < count)
		{
			Debug.Log("NEW");
			calculator.inOrigin = new Vector3[count];
			calculator.inDir = new Vector3[count];
		}
		// The previous batch's results go back to its own Raycast objects using the matrix sent
		// with that batch, which is why this runs before matrix is overwritten below.
		for (int index = 0; index < renderedRaycasts.Count; index++)
		{
			// A hit farther than the ray's maxDistance is reported as a miss.
			renderedRaycasts[index].hit = calculator.outHit[index] && calculator.outHitDistance[index] <= renderedRaycasts[index].maxDistance;
			renderedRaycasts[index].hitPoint = calculator.matrix * new Vector4(calculator.outHitPoint[index].x, calculator.outHitPoint[index].y, calculator.outHitPoint[index].z,1);
			renderedRaycasts[index].hitDistance = calculator.outHitDistance[index];
		}

		for (int i = 0; i < raycasts.Count; i++)
		{
			calculator.inOrigin[i] = collider.transform.InverseTransformPoint(raycasts[i].ray.origin);
			// The direction is the difference of two transformed points, so it carries the
			// collider's scale.
			calculator.inDir[i] = collider.transform.InverseTransformPoint(raycasts[i].ray.origin + raycasts[i].ray.direction) - calculator.inOrigin[i];
		}
		calculator.rayCount = raycasts.Count;
		// The list just sent is the one read back next time; new requests start in a fresh list.
		renderedRaycasts = raycasts;
		raycasts = new List<Raycast>();
		calculator.matrix = collider.transform.localToWorldMatrix;
		calculator.hasWork = true;
		newWorkHandle.Set();
	}

	public static void StartThread()
	{
		// Only one worker exists, whichever instance asks.
		if(thread!=null)
			return;
		Debug.Log("Start RaycastingThread");
		calculator = new RaycastingThread();
		thread = new Thread(calculator.run);
		thread.Start();
	}

	public static void StopThread()
	{
		if (thread == null || !thread.IsAlive)
			return;
		calculator.inDir = null;
		calculator.inOrigin = null;
		// The batch in flight goes back to the queue, so the next thread answers it.
		raycasts.InsertRange(0, renderedRaycasts);
		renderedRaycasts.Clear();
		Debug.Log("Stop RaycastingThread");
		calculator.running = false;
		thread.Abort();
		thread.Interrupt();
		thread.Join(1000);
		calculator = null;
		thread = null;
	}

	/// <summary>
	/// Dispatches at most once per frame because the frame counter is static, then queues the ray.
	/// The return value is whatever hit the object already held, so a Raycast reused each frame
	/// reads the previous dispatch's answer, while a new one reads false.
	/// </summary>
	public bool getRaycastMultitheaded(ref Raycast raycast)
	{
		if (thread == null)
		{
			Debug.LogWarning("No RaycastingThread present! Starting...");
			StartThread();
		}
		if (lastRenderedFrame < Time.frameCount)
		{
			updateCpuThreadParams(calculator);
			lastRenderedFrame = Time.frameCount;
		}
		raycasts.Add(raycast);
		return raycast.hit;
	}

	public bool raycast(ref Raycast raycast)
	{
		// The direct path answers at once in world space; a miss leaves hitDistance and hitPoint
		// unchanged.
		if (useThread)
		{
			return getRaycastMultitheaded(ref raycast);
		}
		else
		{
			RaycastHit hit;
			if (collider.Raycast(raycast.ray, out hit, raycast.maxDistance))
			{
				raycast.hit = true;
				raycast.hitDistance = hit.distance;
				raycast.hitPoint = hit.point;
				return true;
			}
			else
			{
				raycast.hit = false;
				return false;
			}
		}
	}

	void OnEnable()
	{
		StartThread();
	}

	void OnDisable()
	{
		StopThread();
	}

	void Update()
	{
		// Keys 3 and 4 toggle threading on switchable instances, keys 5 and 6 on the others.
		if (switchable)
		{
			if (Input.GetKeyDown(KeyCode.Alpha3))
			{
				useThread = false;
			}
			if (Input.GetKeyDown(KeyCode.Alpha4))
			{
				useThread = true;
			}
		}
		else
		{
			if (Input.GetKeyDown(KeyCode.Alpha5))
			{
				useThread = false;
			}
			if (Input.GetKeyDown(KeyCode.Alpha6))
			{
				useThread = true;
			}
		}
	}

	public static void CleanUp()
	{
		// Drops pending and in-flight requests, while the worker keeps running.
		raycasts.Clear();
		renderedRaycasts.Clear();
	}
}
