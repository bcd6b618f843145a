using System;
using BehaviourMachine;
using UnityEngine;

/// <summary>
/// The ship of the start's scene: a hull floating on the water volume, with its engine, a rudder
/// carrying the thruster, water resistance, the key controllers and the instrument controls. The
/// player holds the throttle key for the whole run and the rudder key from the start.
/// </summary>
public static partial class Program
{
	static Rigidbody shipBody;
	static DraughtControl shipDraught;
	static VelocityControl shipVelocity;
	static CompassControl shipCompass;

	static void AddKey(KeyManager keys, string action, KeyCode code)
	{
		keys.key.Add(action);
		keys.keyCode.Add(code);
		keys.keyCode2.Add(KeyCode.None);
	}

	static void BuildShip(GameObject level)
	{
		Place("Water", level).AddComponent<FluidVolume>();
		Place("GlobalPhysics", level).AddComponent<GlobalPhysics>();
		var keys = KeyManager.instance;
		if (!keys)
		{
			keys = Place("Keys", level).AddComponent<KeyManager>();
			keys.allowLanguageSpecificKeyCodes = false;
		}
		AddKey(keys, "ShipForward", KeyCode.UpArrow);
		AddKey(keys, "ShipRight", KeyCode.RightArrow);

		// A 4 x 2 x 10 m hull of 100 t; with the weight factor 4 it floats 0.61 m deep.
		var ship = Place("Ship", level);
		ship.SetActive(false);
		ship.transform.position = new Vector3(0, 0.39f, -20);
		ship.AddComponent<BoxCollider>().size = new Vector3(4, 2, 10);
		shipBody = ship.AddComponent<Rigidbody>();
		shipBody.mass = 100000;
		shipBody.angularDrag = 0.5f;
		ship.AddComponent<BuoyancyForce>().WeightFactor = 4;
		ship.AddComponent<RTRigidbody>();

		var controls = Place("Controls", ship);
		var thrust = Place("Thrust", controls).AddComponent<ThrusterControl>();
		var rudderControl = Place("Rudder", controls).AddComponent<RudderControl>();
		var keel = Place("Keel", ship);
		keel.transform.localPosition = new Vector3(0, -1, 0);
		shipDraught = Place("Draught", controls).AddComponent<DraughtControl>();
		shipDraught.keel = keel;
		shipVelocity = Place("Velocity", controls).AddComponent<VelocityControl>();
		shipVelocity.movingObject = shipBody;
		shipCompass = Place("Compass", controls).AddComponent<CompassControl>();
		shipCompass.shipDirection = ship;

		var engine = Place("Engine", ship).AddComponent<Engine>();
		engine.thrust = thrust;
		engine.power = 1000;
		var rudder = Place("Rudder", ship).AddComponent<Rudder>();
		rudder.transform.localPosition = new Vector3(0, -1, -5);
		rudder.rudderControl = rudderControl;
		var thruster = Place("Thruster", rudder.gameObject).AddComponent<Thruster>();
		thruster.transform.localPosition = Vector3.zero;
		thruster.engine = engine;
		thruster.fullEffectOnDepth = 0.5f;
		var resistance = Place("Resistance", ship).AddComponent<WaterResistor>();
		resistance.transform.localPosition = new Vector3(0, -1, 0);
		resistance.resistence = 40000;

		var helm = Place("Helm", ship);
		helm.AddComponent<OneEngineController>().thrustControl = thrust;
		helm.AddComponent<RudderController>().rudderControl = rudderControl;
		ship.SetActive(true);

		Input.PressKey(KeyCode.UpArrow);
		Input.PressKey(KeyCode.RightArrow);
	}

	static void ReportShip()
	{
		Console.WriteLine("  ship: draught {0:0.00} m, speed {1:0.0} kn ({2:0.0} km/h), heading {3:0} degrees, at {4}",
			-shipDraught.Value, shipVelocity.velocityKnots, shipVelocity.velocityKmH, shipBody.transform.eulerAngles.y,
			shipBody.transform.position);
	}
}
