/*
 * Ship instruments built on FloatControl or Vector3Control, each refreshing its Value in Update
 * from scene objects. Tank is the exception: its Value is a fuel store that only consume drains.
 */
using UnityEngine;

public class CompassControl : FloatControl
{
	public GameObject shipDirection;
	public Vector3 north = Vector3.zero;

	private Quaternion northRot;

	private void Start()
	{
		if (!shipDirection)
			return;
		northRot.eulerAngles = north;
	}

	private void Update()
	{
		if (!shipDirection)
			return;
		// For yaw above 180 the value is the angle to north, otherwise 360 minus it; yaw 90
		// against a zero north gives 270.
		if(shipDirection.transform.eulerAngles.y>180)
			Value = Quaternion.Angle(shipDirection.transform.rotation, northRot); 
		else
			Value = 180 - Quaternion.Angle(shipDirection.transform.rotation, northRot) + 180;

	}
}

public class DraughtControl : FloatControl
{
	public GameObject keel;
	public bool fixedSize = false;
	
	private WaterHeightSensor sensor = new WaterHeightSensor();

	private void Update()
	{
		if (keel && !fixedSize)
		{
			float height = sensor.getHeight(keel.transform.position);
			// Positive when the keel is above the sampled water surface, negative when it is
			// submerged.
			Value = keel.transform.position.y - height;
		}
	}
}

public class DriftControl : FloatControl
{
}


public class RudderControl : FloatControl
{
}

public class Tank : FloatControl
{
	public float consume(float requestedAmount)
	{
		// Gives at most what is stored: with 3 stored, a request of 5 returns 3 and leaves 0.
		float result = Mathf.Min(Value, requestedAmount);
		Value -= result;
		return result;
	}
}
public class ThrusterControl : FloatControl
{
}

public class VelocityControl : Vector3Control
{
	public Rigidbody movingObject;

	public float velocity;

	public float velocityKmH;

	public float velocityKnots;

	public float maxVelocity = 48;

	private void Update()
	{
		if (movingObject)
		{
			Value = new Vector3(movingObject.velocity.x, 0, movingObject.velocity.z);
		}

		velocity = Value.magnitude;
		// Converts m/s: 10 m/s gives 36 km/h and about 19.4 knots.
		velocityKmH = velocity / 1000.0f * 60 * 60;
		velocityKnots = velocity / 0.514444f;
	}

	public float GetClampedVelocity()
	{
		// Not limited to 1: 60 over the default 48 gives 1.25.
		return velocity / maxVelocity;
	}
}

public class WaterCannonControl : FloatControl
{
}

public class WaterCannonForceControl : FloatControl
{
}

public class WaterDepthControl : FloatControl
{
	public GameObject keel;
	public Terrain terra;
	
	void Start()
	{
	}

	void Update()
	{
		RaycastHit hit;
		int layerMask = 9439232;
		if (keel && Physics.Raycast(keel.transform.position, -Vector3.up, out hit, 1000, layerMask))
		{
			// Distance down to the first hit on the masked layers within 1000 units; without a hit
			// Value keeps its last reading.
			float height = Mathf.Abs(hit.distance);
			Value = height;
		}
	}

}

public class WindControl : FloatControl
{
}
