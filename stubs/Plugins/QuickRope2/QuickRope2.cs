// Stand-in for the QuickRopes 2 package: a rope from its own object to ropeEnd, made of a chain of
// joint objects (Rigidbody + ConfigurableJoint, children of the rope). It keeps its joints, length
// and attached objects, and each fixed step holds the chain to its length by moving the free
// points (those without a rigidbody, or kinematic, stay put). No joint breaking: breakForce is kept.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A rope between this object and ropeEnd.
/// </summary>
public class QuickRope2 : MonoBehaviour
{
	/// <summary>
	/// The rope's joints, usable both as a list and as an array.
	/// </summary>
	public class JointList : List<GameObject>
	{
		public JointList(IEnumerable<GameObject> joints) : base(joints)
		{
		}

		public static implicit operator GameObject[](JointList joints)
		{
			return joints.ToArray();
		}
	}

	/// <summary>
	/// An object hanging at a joint (or holding it, when the object is fixed).
	/// </summary>
	private class Attachment
	{
		public GameObject obj;
		public int jointIndex;
		public Vector3 offset;
	}

	private const int SolverIterations = 8;

	/// <summary>
	/// The far end of the rope.
	/// </summary>
	public GameObject ropeEnd;

	/// <summary>
	/// Longest distance between two neighbouring joints (stand-in setting).
	/// </summary>
	public float jointSpacing = 1f;

	/// <summary>
	/// Length up to which the rope pays out in free fall mode, or RetractRope extends it.
	/// </summary>
	public float maxRopeLength = 20f;

	/// <summary>
	/// Force at which the rope's joints would break; kept, not simulated.
	/// </summary>
	public float breakForce = Mathf.Infinity;

	[SerializeField]
	private bool freeFallMode;
	private float ropeLength;
	private bool initialised;
	private List<GameObject> joints = new List<GameObject>();
	private List<Attachment> attachments = new List<Attachment>();

	/// <summary>
	/// While on, the rope pays out as its end moves away, up to maxRopeLength.
	/// </summary>
	public bool FreeFallMode
	{
		get { return freeFallMode; }
		set { freeFallMode = value; }
	}

	/// <summary>
	/// Current length of the rope.
	/// </summary>
	public float RopeLength
	{
		get { return ropeLength; }
	}

	void Start()
	{
		ApplyRopeSettings();
	}

	/// <summary>
	/// True once the joints have been made.
	/// </summary>
	public bool isInitiliazed()
	{
		return initialised;
	}

	/// <summary>
	/// The joints from the start towards the end.
	/// </summary>
	public JointList GetJoints()
	{
		return new JointList(joints);
	}

	/// <summary>
	/// Makes the rope anew: joints laid straight from this object to ropeEnd, the length being that
	/// distance. Attached objects keep their joint index (clamped to the new joints).
	/// </summary>
	public void ApplyRopeSettings()
	{
		foreach (GameObject joint in joints)
		{
			Destroy(joint);
		}
		joints.Clear();
		Vector3 start = transform.position;
		Vector3 end = ropeEnd.transform.position;
		ropeLength = Vector3.Distance(start, end);
		int count = JointCountFor(ropeLength);
		for (int i = 0; i < count; i++)
		{
			joints.Add(CreateJoint(Vector3.Lerp(start, end, (i + 1f) / (count + 1f))));
		}
		foreach (Attachment attachment in attachments)
		{
			attachment.jointIndex = Mathf.Min(attachment.jointIndex, count - 1);
		}
		LinkJoints();
		initialised = true;
	}

	/// <summary>
	/// Changes the length by speed × frame time: negative speeds reel the rope in (removing joints
	/// at the start), positive ones pay it out up to maxRopeLength.
	/// </summary>
	public void RetractRope(float speed)
	{
		float length = ropeLength + speed * Time.deltaTime;
		if (speed > 0f)
		{
			length = Mathf.Min(length, Mathf.Max(maxRopeLength, ropeLength));
		}
		ropeLength = Mathf.Max(0f, length);
		UpdateJointCount();
	}

	/// <summary>
	/// Hangs obj at the joint of that index (clamped to the joints); centerOnIndex moves it onto the
	/// joint first. An object without a rigidbody, or kinematic, holds the joint instead.
	/// </summary>
	public void AttachObject(GameObject obj, int jointIndex, bool centerOnIndex)
	{
		DetachObject(obj);
		Attachment attachment = new Attachment();
		attachment.obj = obj;
		attachment.jointIndex = Mathf.Clamp(jointIndex, 0, joints.Count - 1);
		Vector3 jointPosition = joints[attachment.jointIndex].transform.position;
		if (centerOnIndex)
		{
			obj.transform.position = jointPosition;
		}
		attachment.offset = obj.transform.position - jointPosition;
		attachments.Add(attachment);
	}

	/// <summary>
	/// Lets go of obj.
	/// </summary>
	public void DetachObject(GameObject obj)
	{
		attachments.RemoveAll(a => a.obj == obj);
	}

	/// <summary>
	/// Gives every joint the velocity, and also this object and ropeEnd when asked.
	/// </summary>
	public void SetJointsVelocity(Vector3 velocity, bool includeStart, bool includeEnd)
	{
		foreach (GameObject joint in joints)
		{
			joint.rigidbody.velocity = velocity;
		}
		if (includeStart && rigidbody)
		{
			rigidbody.velocity = velocity;
		}
		if (includeEnd && ropeEnd.rigidbody)
		{
			ropeEnd.rigidbody.velocity = velocity;
		}
	}

	/// <summary>
	/// Joints between the two ends, so that no two neighbours are more than jointSpacing apart.
	/// </summary>
	private int JointCountFor(float length)
	{
		return Mathf.Max(1, Mathf.CeilToInt(length / jointSpacing) - 1);
	}

	private GameObject CreateJoint(Vector3 position)
	{
		GameObject joint = new GameObject(name + "_Joint");
		joint.transform.parent = transform;
		joint.transform.position = position;
		joint.AddComponent<Rigidbody>();
		joint.AddComponent<ConfigurableJoint>();
		return joint;
	}

	/// <summary>
	/// Connects each joint to the one before it, the first to this object.
	/// </summary>
	private void LinkJoints()
	{
		for (int i = 0; i < joints.Count; i++)
		{
			joints[i].GetComponent<ConfigurableJoint>().connectedBody = i == 0 ? rigidbody : joints[i - 1].rigidbody;
		}
	}

	/// <summary>
	/// Adds or removes joints at the start to suit the length; new ones are laid between this
	/// object and the first old joint.
	/// </summary>
	private void UpdateJointCount()
	{
		int count = JointCountFor(ropeLength);
		int change = count - joints.Count;
		if (change == 0)
		{
			return;
		}
		if (change < 0)
		{
			for (int i = 0; i < -change; i++)
			{
				Destroy(joints[0]);
				joints.RemoveAt(0);
			}
		}
		else
		{
			Vector3 start = transform.position;
			Vector3 first = joints.Count > 0 ? joints[0].transform.position : ropeEnd.transform.position;
			for (int i = change; i >= 1; i--)
			{
				joints.Insert(0, CreateJoint(Vector3.Lerp(start, first, i / (change + 1f))));
			}
		}
		foreach (Attachment attachment in attachments)
		{
			attachment.jointIndex = Mathf.Clamp(attachment.jointIndex + change, 0, count - 1);
		}
		LinkJoints();
	}

	private static bool IsFree(GameObject point)
	{
		return point.rigidbody && !point.rigidbody.isKinematic;
	}

	void FixedUpdate()
	{
		if (!initialised)
		{
			return;
		}
		attachments.RemoveAll(a => !a.obj);

		// Free fall: the rope pays out as far as its end has gone, without holding the end back.
		bool payingOut = freeFallMode && ropeLength < maxRopeLength;
		if (payingOut)
		{
			float distance = Vector3.Distance(transform.position, ropeEnd.transform.position);
			if (distance > ropeLength)
			{
				ropeLength = Mathf.Min(distance, maxRopeLength);
				UpdateJointCount();
			}
		}

		// The chain: this object, the joints, the end. Weight 0 marks a point that does not move.
		int count = joints.Count + 2;
		GameObject[] points = new GameObject[count];
		Vector3[] positions = new Vector3[count];
		float[] weights = new float[count];
		points[0] = gameObject;
		points[count - 1] = ropeEnd;
		for (int i = 0; i < joints.Count; i++)
		{
			points[i + 1] = joints[i];
		}
		for (int i = 0; i < count; i++)
		{
			positions[i] = points[i].transform.position;
			weights[i] = IsFree(points[i]) ? 1f : 0f;
		}
		if (payingOut)
		{
			weights[count - 1] = 0f;
		}
		// A fixed attached object holds its joint, which moves with it.
		foreach (Attachment attachment in attachments)
		{
			if (!IsFree(attachment.obj))
			{
				GameObject joint = joints[attachment.jointIndex];
				positions[attachment.jointIndex + 1] = attachment.obj.transform.position - attachment.offset;
				weights[attachment.jointIndex + 1] = 0f;
				joint.rigidbody.velocity = attachment.obj.rigidbody ? attachment.obj.rigidbody.velocity : Vector3.zero;
			}
		}
		Vector3[] before = (Vector3[])positions.Clone();

		float segment = ropeLength / (count - 1);
		for (int iteration = 0; iteration < SolverIterations; iteration++)
		{
			for (int i = 0; i < count - 1; i++)
			{
				float weightSum = weights[i] + weights[i + 1];
				Vector3 span = positions[i + 1] - positions[i];
				float length = span.magnitude;
				if (weightSum == 0f || length <= segment)
				{
					continue;
				}
				Vector3 correction = span * ((length - segment) / length);
				positions[i] += correction * (weights[i] / weightSum);
				positions[i + 1] -= correction * (weights[i + 1] / weightSum);
			}
		}

		// The start goes first: the joints are its children and are placed after it.
		for (int i = 0; i < count; i++)
		{
			bool joint = i > 0 && i < count - 1;
			Vector3 moved = positions[i] - before[i];
			if (joint || (weights[i] > 0f && moved.sqrMagnitude > 0f))
			{
				points[i].transform.position = positions[i];
			}
			if (weights[i] == 0f || moved.sqrMagnitude == 0f)
			{
				continue;
			}
			// The rope does not stretch: drop the speed that pulled against it.
			Rigidbody body = points[i].rigidbody;
			Vector3 pull = moved.normalized;
			float against = Vector3.Dot(body.velocity, pull);
			if (against < 0f)
			{
				body.velocity -= pull * against;
			}
		}

		// A free attached object hangs at its joint.
		foreach (Attachment attachment in attachments)
		{
			if (IsFree(attachment.obj))
			{
				GameObject joint = joints[attachment.jointIndex];
				attachment.obj.transform.position = joint.transform.position + attachment.offset;
				attachment.obj.rigidbody.velocity = joint.rigidbody.velocity;
			}
		}
	}
}
