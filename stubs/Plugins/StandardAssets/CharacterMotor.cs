// Stand-in for the Standard Assets CharacterMotor script: walks its object along inputMoveDirection
// (flattened to the ground plane) at walkSpeed, through the CharacterController when there is one,
// and jumps on inputJump. The stand-in world has no ground to collide with, so a jump lands back at
// the height it started from.
using UnityEngine;

/// <summary>
/// Moves a first-person character from the input that FPSInputController sets.
/// </summary>
public class CharacterMotor : MonoBehaviour
{
	/// <summary>
	/// Wanted direction of movement in world space; a length of 1 walks at full speed.
	/// </summary>
	public Vector3 inputMoveDirection = Vector3.zero;

	/// <summary>
	/// True while the jump button is held.
	/// </summary>
	public bool inputJump = false;

	/// <summary>
	/// Full walking speed in metres per second.
	/// </summary>
	public float walkSpeed = 6f;

	/// <summary>
	/// Height of a jump in metres.
	/// </summary>
	public float jumpHeight = 1f;

	/// <summary>
	/// Downward acceleration during a jump.
	/// </summary>
	public float gravity = 10f;

	private bool jumping;
	private float verticalSpeed;
	private float groundHeight;

	void Update()
	{
		float deltaTime = Time.deltaTime;
		Vector3 direction = new Vector3(inputMoveDirection.x, 0f, inputMoveDirection.z);
		if (direction.magnitude > 1f)
		{
			direction = direction.normalized;
		}
		Vector3 motion = direction * (walkSpeed * deltaTime);

		if (!jumping && inputJump)
		{
			jumping = true;
			groundHeight = transform.position.y;
			verticalSpeed = Mathf.Sqrt(2f * gravity * jumpHeight);
		}
		if (jumping)
		{
			verticalSpeed -= gravity * deltaTime;
			motion.y = verticalSpeed * deltaTime;
			if (transform.position.y + motion.y <= groundHeight)
			{
				motion.y = groundHeight - transform.position.y;
				jumping = false;
				verticalSpeed = 0f;
			}
		}

		CharacterController controller = GetComponent<CharacterController>();
		if (controller)
		{
			controller.Move(motion);
		}
		else
		{
			transform.position += motion;
		}
	}
}
