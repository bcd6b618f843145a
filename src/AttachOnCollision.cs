using UnityEngine;

/// <summary>
/// Sticks to what it hits while collisionAllowed: its rigidbody stops and it moves with the object
/// hit, until Detach lets it go again.
/// </summary>
public class AttachOnCollision : RTComponent
{
	public bool collisionAllowed = true;

	private bool attached;
	private Transform formerParent;

	void OnCollisionEnter(Collision collision)
	{
		if (!collisionAllowed || attached)
			return;
		attached = true;
		formerParent = transform.parent;
		rigidbody.velocity = Vector3.zero;
		rigidbody.angularVelocity = Vector3.zero;
		rigidbody.isKinematic = true;
		transform.parent = collision.transform;
		ParentChanged(gameObject);
	}

	/// <summary>
	/// Back under its former parent, free to fall.
	/// </summary>
	public void Detach()
	{
		if (!attached)
			return;
		attached = false;
		transform.parent = formerParent;
		ParentChanged(gameObject);
		rigidbody.isKinematic = false;
	}
}
