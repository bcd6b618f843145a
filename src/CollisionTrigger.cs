using UnityEngine;

/// <summary>
/// Runs its commands when a collider enters this object's trigger collider, with the object that
/// entered in the context under "CollidingObject".
/// </summary>
public class CollisionTrigger : RTTrigger
{
	void OnTriggerEnter(Collider other)
	{
		EnsureInitialized();
		Context context = new Context();
		context["CollidingObject"] = other.gameObject;
		Execute(OnTrigger, context);
	}
}
