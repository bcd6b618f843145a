/*
 * Tests ships and their gear on the water: floating and sinking, thrust and steering, control
 * input and its smoothing, instruments, AI routes, ropes and anchor, water cannon and fire,
 * rescue, cameras, first-person walking, particles, threaded raycasts, water heights and world
 * recentring. BuildShip assembles a full hull, and most ship tests call Water() first so there is
 * a fluid volume and global physics to float in. Components that start on activation are made with
 * Inactive so their fields are set before they switch on, and an EventLog placed under them
 * records which events their commands ran with. The constructor resets ThrowController's static
 * mode and hotspot, so the rope tests start from the same state.
 */
using System.Collections.Generic;
using BehaviourMachine;
using UnityEngine;
using Xunit;

/// <summary>
/// A command that notes the event each run of its trigger came from.
/// </summary>
public class EventLog : Command
{
	/// <summary>
	/// One entry per run; null when the context holds no string under "EventName".
	/// </summary>
	public List<string> events = new List<string>();

	protected override void Execute(Context context)
	{
		// base.Execute runs first, then the event name is read from the context the trigger
		// passed.
		base.Execute(context);
		events.Add(context["EventName"] as string);
	}
}

/// <summary>
/// Ships on the water, placed as a designer places them: a hull with its rigidbody, buoyancy,
/// engine, a rudder carrying the thruster, resistance and controls, on a water volume.
/// </summary>
public class ShipTests : SceneTest
{
	/// <summary>
	/// Handles to the parts BuildShip creates, so tests can drive the controls and read the hull,
	/// body and keel.
	/// </summary>
	class Ship
	{
		public GameObject go;
		public Rigidbody body;
		public BuoyancyForce buoyancy;
		public ThrusterControl thrust;
		public RudderControl rudderControl;
		public Rudder rudder;
		public Thruster thruster;
		public Engine engine;
		/// <summary>
		/// An empty child 1 m below the centre, at the bottom face of the 2 m high box; its world y
		/// measures the draught.
		/// </summary>
		public GameObject keel;
	}

	public ShipTests()
	{
		// Mode and hotspot are set through static calls and so outlast a test; each test begins in
		// Throw mode with no hotspot.
		ThrowController.ChangeCurrentMode(ThrowController.ThrowingMode.Throw);
		ThrowController.SetTowHotspot(null);
	}

	/// <summary>
	/// Arguments come in pairs of action name and KeyCode, so Keys("ShipForward", KeyCode.W) binds
	/// one action; keyCode2 gets None for each, and with no arguments an empty KeyManager is
	/// placed.
	/// </summary>
	static KeyManager Keys(params object[] nameAndKey)
	{
		var keys = Place<KeyManager>("Keys");
		keys.allowLanguageSpecificKeyCodes = false;
		for (int i = 0; i < nameAndKey.Length; i += 2)
		{
			keys.key.Add((string)nameAndKey[i]);
			keys.keyCode.Add((KeyCode)nameAndKey[i + 1]);
			keys.keyCode2.Add(KeyCode.None);
		}
		return keys;
	}

	/// <summary>
	/// Places the water volume and the global physics object that the floating tests need.
	/// </summary>
	static void Water()
	{
		Place<FluidVolume>("Water");
		Place<GlobalPhysics>("GlobalPhysics");
	}

	static EventLog LogUnder(Component trigger)
	{
		return Place<EventLog>("Log", trigger.gameObject);
	}

	/// <summary>
	/// A component on a new inactive object: the test sets its fields and children, then switches
	/// the object on, as a scene is loaded with everything in place.
	/// </summary>
	static T Inactive<T>(string name, GameObject parent = null) where T : Component
	{
		var go = Place(name, parent);
		// Deactivated before AddComponent, so Unity holds back the component's Awake and OnEnable
		// until SetActive(true), after the test has set its fields.
		go.SetActive(false);
		return go.AddComponent<T>();
	}

	static void Near(Vector3 expected, Vector3 actual, float tolerance = 0.001f)
	{
		// Measured by distance, so the tolerance bounds the whole vector's error, not each axis.
		Assert.True(Vector3.Distance(expected, actual) <= tolerance, "expected " + expected + ", was " + actual);
	}

	/// <summary>
	/// A 4 x 2 x 10 m hull of 100 t: with the buoyancy's weight factor 4 it floats 0.61 m deep.
	/// The thruster hangs under the rudder at the stern, so the rudder turns its wash.
	/// </summary>
	static Ship BuildShip(string name, Vector3 position)
	{
		var ship = new Ship();
		ship.go = Place(name);
		ship.go.transform.position = position;
		// 4 m wide, 2 m high and 10 m long: 80 m³ of hull for 100000 kg.
		ship.go.AddComponent<BoxCollider>().size = new Vector3(4, 2, 10);
		ship.body = ship.go.AddComponent<Rigidbody>();
		ship.body.mass = 100000;
		ship.body.angularDrag = 0.5f;
		ship.buoyancy = ship.go.AddComponent<BuoyancyForce>();
		// The sinking test expects this factor of 4 to drop to 1.
		ship.buoyancy.WeightFactor = 4;
		ship.go.AddComponent<RTRigidbody>();
		var controls = Place("Controls", ship.go);
		ship.thrust = Place<ThrusterControl>("Thrust", controls);
		ship.rudderControl = Place<RudderControl>("Rudder", controls);
		ship.engine = Place<Engine>("Engine", ship.go);
		ship.engine.thrust = ship.thrust;
		ship.engine.power = 1000;
		ship.rudder = Place<Rudder>("Rudder", ship.go);
		// The rudder sits 1 m down and 5 m aft, at the stern end of the 10 m hull.
		ship.rudder.transform.localPosition = new Vector3(0, -1, -5);
		ship.rudder.rudderControl = ship.rudderControl;
		ship.thruster = Place<Thruster>("Thruster", ship.rudder.gameObject);
		ship.thruster.transform.localPosition = Vector3.zero;
		ship.thruster.engine = ship.engine;
		ship.thruster.fullEffectOnDepth = 0.5f;
		var resistance = Place<WaterResistor>("Resistance", ship.go);
		resistance.transform.localPosition = new Vector3(0, -1, 0);
		resistance.resistence = 40000;
		ship.keel = Place("Keel", ship.go);
		ship.keel.transform.localPosition = new Vector3(0, -1, 0);
		return ship;
	}

	/// <summary>
	/// Heading in degrees, -180..180, positive to starboard.
	/// </summary>
	static float Heading(Transform t)
	{
		float y = t.eulerAngles.y;
		// eulerAngles.y lies in 0..360; values over 180 wrap below zero, so 270 becomes -90 while
		// 90 stays 90.
		return y > 180 ? y - 360 : y;
	}

	static GameObject Seabed(float top)
	{
		var bed = Place<BoxCollider>("Seabed");
		bed.size = new Vector3(1000, 10, 1000);
		// The box is 10 m thick and centred 5 m below top, so its upper face lies at top;
		// Seabed(-10) leaves 10 m of water under the surface.
		bed.transform.position = new Vector3(0, top - 5, 0);
		bed.gameObject.layer = 11;
		return bed.gameObject;
	}

	/// <summary>
	/// What the engine's particle collision does for a jet: particles flying along its world
	/// velocity hit the first collider on their way, which gets OnParticleCollision.
	/// </summary>
	static void Spray(ParticleEmitter jet)
	{
		RaycastHit hit;
		// Rays reach twice the jet's speed in metres, 45 m for the cannon's 22.5 m/s, enough for
		// the fire 10 m ahead; nothing is sent while emit is off.
		if (jet.emit && Physics.Raycast(jet.transform.position, jet.worldVelocity, out hit, jet.worldVelocity.magnitude * 2))
			hit.collider.SendMessage("OnParticleCollision", jet.gameObject, SendMessageOptions.DontRequireReceiver);
	}

	// Job 60, sinking; job 51, the buoyancy it tunes.
	[Fact]
	public void AHullFloatsAtASteadyDraughtAndSinksWhenTheSinkingTriggerRuns()
	{
		Water();
		var ship = BuildShip("Ship", new Vector3(0, 2, 0));
		// Inactive so that shipUnit, the time limit and the log are in place when the trigger
		// switches on.
		var sinking = Inactive<SinkingTrigger>("Sinking", ship.go);
		sinking.shipUnit = ship.buoyancy;
		sinking.timeLimit = 2;
		var log = LogUnder(sinking);
		sinking.gameObject.SetActive(true);
		// Twenty seconds to settle; the keel then lies between -0.66 and -0.56.
		EngineLoop.RunSeconds(20);
		Assert.InRange(ship.keel.transform.position.y, -0.66f, -0.56f);
		float draught = ship.keel.transform.position.y;
		// Two more seconds moving by under 0.01 m show a steady float rather than bobbing.
		EngineLoop.RunSeconds(2);
		Assert.InRange(ship.keel.transform.position.y, draught - 0.01f, draught + 0.01f);

		// After StartSinking the weight factor must have fallen from 4 to 1, OnTarget must have
		// run once and the hull must lie more than 3 m down.
		sinking.StartSinking();
		EngineLoop.RunSeconds(15);
		Assert.Equal(1f, ship.buoyancy.WeightFactor);
		Assert.Equal(new[] { "OnTarget" }, log.events);
		Assert.True(ship.go.transform.position.y < -3, "sunk to " + ship.go.transform.position.y);
	}

	// Job 52.
	[Fact]
	public void ThrustMovesTheShipForwardAndTheRudderTurnsIt()
	{
		Water();
		// Starting 0.4 m up lets the hull drop into its floating position.
		var ship = BuildShip("Ship", new Vector3(0, 0.4f, 0));
		ship.thrust.Value = 1;
		EngineLoop.RunSeconds(10);
		// Ten seconds at full thrust must give over 3 m/s forward with the heading still within
		// 1°.
		Assert.True(ship.body.velocity.z > 3, "speed " + ship.body.velocity);
		Assert.InRange(Heading(ship.go.transform), -1f, 1f);

		// Full rudder for 2 s turns the heading to 20..170 degrees; the opposite rudder for 5 s
		// must take at least 20 degrees back.
		ship.rudderControl.Value = 1;
		EngineLoop.RunSeconds(2);
		float heading = Heading(ship.go.transform);
		Assert.InRange(heading, 20f, 170f);
		ship.rudderControl.Value = -1;
		EngineLoop.RunSeconds(5);
		Assert.True(Heading(ship.go.transform) < heading - 20, "heading " + Heading(ship.go.transform));
	}

	[Fact]
	public void AnEmptyTankOrAThrusterOutOfTheWaterGivesNoThrust()
	{
		Water();
		var ship = BuildShip("Ship", new Vector3(0, 0.4f, 0));
		var tank = Place<Tank>("Tank", ship.go);
		// Half a tank runs dry within 5 s at full thrust; 5 s later the ship must be below half
		// the speed it had when the tank emptied.
		tank.Value = 0.5f;
		ship.engine.tank = tank;
		ship.thrust.Value = 1;
		EngineLoop.RunSeconds(5);
		Assert.Equal(0f, tank.Value);
		float speed = ship.body.velocity.z;
		Assert.True(speed > 0.1f, "speed " + speed);
		EngineLoop.RunSeconds(5);
		Assert.True(ship.body.velocity.z < speed / 2, "still " + ship.body.velocity.z);

		var lifted = BuildShip("Lifted", new Vector3(20, 0.4f, 0));
		// Raised 5 m above the rudder the thruster is out of the water: its power stays 0 and the
		// lifted ship, 20 m aside, doesn't move.
		lifted.thruster.transform.localPosition = new Vector3(0, 5, 0);
		lifted.thrust.Value = 1;
		EngineLoop.RunSeconds(3);
		Assert.Equal(0f, lifted.thruster.currentPower);
		Assert.InRange(lifted.body.velocity.z, -0.01f, 0.01f);
	}

	// Job 56, with the controls of job 55 it writes.
	[Fact]
	public void ThrottleAndRudderKeysSteerTheShip()
	{
		Water();
		// W drives ShipForward and D drives ShipRight for the two controllers on the ship.
		Keys("ShipForward", KeyCode.W, "ShipRight", KeyCode.D);
		var ship = BuildShip("Ship", new Vector3(0, 0.4f, 0));
		var controller = Place("Controller", ship.go);
		controller.AddComponent<OneEngineController>().thrustControl = ship.thrust;
		controller.AddComponent<RudderController>().rudderControl = ship.rudderControl;
		Input.PressKey(KeyCode.W);
		// Eight seconds of W give full throttle; releasing both keys drops thrust and rudder to 0
		// within two frames.
		EngineLoop.RunSeconds(8);
		Assert.Equal(1f, ship.thrust.Value);
		Input.PressKey(KeyCode.D);
		EngineLoop.RunSeconds(2);
		Assert.Equal(1f, ship.rudderControl.Value);
		Input.ReleaseKey(KeyCode.W);
		Input.ReleaseKey(KeyCode.D);
		EngineLoop.RunFrames(2);
		Assert.Equal(0f, ship.thrust.Value);
		Assert.Equal(0f, ship.rudderControl.Value);
		// By then the ship has gone over 10 m forward and turned 10 to 180 degrees to starboard.
		Assert.True(ship.go.transform.position.z > 10, "at " + ship.go.transform.position);
		Assert.InRange(Heading(ship.go.transform), 10f, 180f);
	}

	[Fact]
	public void FixedSettingsFromKeysAndDialsHoldUntilTheArcadeKeysOverrideThem()
	{
		Keys("LeftThrusterUp", KeyCode.Q, "ShipForward", KeyCode.W, "RudderRight", KeyCode.E);
		var left = Place<ThrusterControl>("Left");
		var right = Place<ThrusterControl>("Right");
		// The range 0..10 sits on right; a raw 7.5 is expected to read 0.5 after one frame.
		var dial = right.gameObject.AddComponent<RangedControlBehaviour>();
		dial.range = new Range(0, 10);
		var two = Place<TwoEngineController>("Two");
		// Disabled while both controls are assigned and enabled afterwards, so the controller
		// switches on with its controls in place.
		two.enabled = false;
		two.leftThrustControl = left;
		two.rightThrustControl = right;
		two.enabled = true;

		// Q held 1 s then released leaves left at about 0.4 and holds it there; right stays 0.
		Input.PressKey(KeyCode.Q);
		EngineLoop.RunSeconds(1);
		Input.ReleaseKey(KeyCode.Q);
		EngineLoop.RunSeconds(1);
		Assert.InRange(left.Value, 0.38f, 0.41f);
		Assert.Equal(0f, right.Value);

		right.Value = 7.5f;
		EngineLoop.RunFrame();
		Assert.Equal(0.5f, right.Value, 3);

		// ShipForward overrides the fixed settings: both thrusters go to 1 while W is held, and
		// left falls to 0 once it is released.
		Input.PressKey(KeyCode.W);
		EngineLoop.RunFrames(2);
		Assert.Equal(1f, left.Value);
		Assert.Equal(1f, right.Value);
		Input.ReleaseKey(KeyCode.W);
		EngineLoop.RunFrames(2);
		Assert.Equal(0f, left.Value);

		var rudder = Place<RudderControl>("Rudder");
		var rudderController = Place<RudderController>("RudderController");
		rudderController.rudderControl = rudder;
		// RudderRight held 2 s leaves the rudder at about 0.2 after release.
		Input.PressKey(KeyCode.E);
		EngineLoop.RunSeconds(2);
		Input.ReleaseKey(KeyCode.E);
		EngineLoop.RunSeconds(1);
		Assert.InRange(rudder.Value, 0.18f, 0.21f);

		// A joystick's stick sets thrust and rudder, and releasing it centres them.
		Input.ConnectJoystick("Pad");
		// The stick axes are expected one to one on the controls: JVertical 0.8 on left thrust and
		// JHorizontal -0.6 on the rudder.
		Input.SetAxis("JVertical", 0.8f);
		Input.SetAxis("JHorizontal", -0.6f);
		EngineLoop.RunFrames(2);
		Assert.Equal(0.8f, left.Value, 3);
		Assert.Equal(-0.6f, rudder.Value, 3);
		Input.SetAxis("JVertical", 0);
		Input.SetAxis("JHorizontal", 0);
		EngineLoop.RunFrames(2);
		Assert.Equal(0f, left.Value);
		Assert.Equal(0f, right.Value);
		Assert.Equal(0f, rudder.Value);

		// Stopping the ship drops the fixed thrust of the three engines and the ship's speed.
		var ship = Place<Rigidbody>("Ship");
		ship.useGravity = false;
		ship.velocity = new Vector3(0, 0, 5);
		var middle = Place<ThrusterControl>("Middle");
		var three = Place<ThreeEngineController>("Three");
		// The same disable, assign and enable order as for the two-engine controller.
		three.enabled = false;
		three.middleThrustControl = middle;
		three.enabled = true;
		// A hand-set 0.6 is held across a frame as a fixed thrust.
		middle.Value = 0.6f;
		EngineLoop.RunFrame();
		Assert.Equal(0.6f, middle.Value, 3);
		var stop = Place<StopShipCommand>("Stop");
		stop.shipUnit = ship;
		stop.engineController = three;
		// DoExecute with a null context runs the command directly, without a trigger.
		stop.DoExecute(null);
		EngineLoop.RunFrame();
		Assert.Equal(0f, middle.Value);
		Assert.Equal(Vector3.zero, ship.velocity);
	}

	// Job 57.
	[Fact]
	public void ALazyControlFollowsItsTargetGraduallyAndADampedOneBlendsTowardsIt()
	{
		Keys("ShipForward", KeyCode.W);
		var thrust = Place<ThrusterControl>("Thrust");
		// A damping factor of 1 makes the thrust climb slowly: under 0.1 after three frames with W
		// held, 0.95 or more after 5 s.
		thrust.gameObject.AddComponent<LazynessControlBehaviour>().dampingFactor = 1;
		Place<OneEngineController>("Controller").thrustControl = thrust;
		Input.PressKey(KeyCode.W);
		EngineLoop.RunFrames(3);
		Assert.InRange(thrust.Value, 0.001f, 0.1f);
		EngineLoop.RunSeconds(5);
		Assert.InRange(thrust.Value, 0.95f, 1f);

		var rudder = Place<RudderControl>("Rudder");
		var damping = rudder.gameObject.AddComponent<DampingControlBehaviour>();
		// With dampingPeriods 3, AddTargetValue(-1, 0) leaves the value at 0 at once, reaches
		// about -0.4 after a second, and the call after that jumps straight to the target -1.
		damping.dampingPeriods = 3;
		EngineLoop.RunFrame();
		damping.AddTargetValue(-1f, 0f);
		Assert.Equal(0f, rudder.Value);
		EngineLoop.RunSeconds(1);
		Assert.InRange(rudder.Value, -0.42f, -0.37f);
		damping.FixDamping();
		Assert.Equal(-1f, rudder.Value);
	}

	// Job 55.
	[Fact]
	public void ControlValuesMeasureTheShip()
	{
		Water();
		// Seabed top at -10; with the keel about 0.6 m under the surface the depth below it is
		// expected between 9.3 and 9.5 m.
		Seabed(-10);
		var ship = BuildShip("Ship", new Vector3(0, 0.4f, 50));
		// Turned 90° about y, so the ship heads along +x; the compass is expected to read 270.
		ship.go.transform.rotation = Quaternion.Euler(0, 90, 0);
		var controls = ship.thrust.transform.parent.gameObject;
		var compass = Place<CompassControl>("Compass", controls);
		compass.shipDirection = ship.go;
		var draught = Place<DraughtControl>("Draught", controls);
		draught.keel = ship.keel;
		var depth = Place<WaterDepthControl>("Depth", controls);
		depth.keel = ship.keel;
		var velocity = Place<VelocityControl>("Velocity", controls);
		velocity.movingObject = ship.body;
		var tooFast = Inactive<VelocityTrigger>("TooFast", ship.go);
		tooFast.velocityControl = velocity;
		// A limit of 5 knots; ten seconds at full thrust exceed it and OnTooFast is logged.
		tooFast.velocityKnots = 5;
		var log = LogUnder(tooFast);
		tooFast.gameObject.SetActive(true);
		var travelled = Place<RTDistanceTravelled>("Distance", controls);
		travelled.unit = ship.go.transform;
		ship.thrust.Value = 1;
		EngineLoop.RunSeconds(10);

		Assert.Equal(270f, compass.Value, 0);
		Assert.InRange(draught.Value, -0.7f, -0.5f);
		Assert.InRange(depth.Value, 9.3f, 9.5f);
		float speed = ship.body.velocity.magnitude;
		// Knots are speed divided by 0.514444 and km/h are speed times 3.6: 3 m/s gives 5.83 knots
		// and 10.8 km/h.
		Assert.Equal(speed / 0.514444f, velocity.velocityKnots, 2);
		Assert.Equal(speed * 3.6f, velocity.velocityKmH, 2);
		Assert.True(velocity.velocityKnots > 5);
		Assert.Contains("OnTooFast", log.events);
		// The distance travelled matches the ship's x within 0.5 m, as it started at x 0 heading
		// along +x.
		Assert.InRange(travelled.distanceTravelled, ship.go.transform.position.x - 0.5f, ship.go.transform.position.x + 0.5f);
		Assert.Equal("StateShipDistance", travelled.stateName);

		var between = Place<DistanceBetween>("Between");
		between.point1 = ship.go.transform;
		between.point2 = ship.keel.transform;
		// Hull centre and keel are 1 m apart, the keel's local offset.
		between.CalcDistance();
		Assert.Equal(1f, between.distance, 3);
	}

	// Job 58.
	[Fact]
	public void TheInstrumentsShowTheControlValues()
	{
		Water();
		Seabed(-10);
		var language = Place<Localization>("Localization");
		// The "ShipHud" language is expected to give the DecimalSeparator key the "," seen in the
		// labels below.
		language.languages = new[] { "ShipHud" };
		var ship = BuildShip("Ship", new Vector3(0, 0.4f, 0));
		ship.go.transform.rotation = Quaternion.Euler(0, 90, 0);
		var compassControl = Place<CompassControl>("Compass", ship.go);
		compassControl.shipDirection = ship.go;
		var draught = Place<DraughtControl>("Draught", ship.go);
		var depth = Place<WaterDepthControl>("Depth", ship.go);
		var setKeel = Place<SetKeelCommand>("SetKeel");
		setKeel.keel = ship.keel;
		setKeel.draughtControl = draught;
		setKeel.waterDepthControl = depth;
		// SetKeel hands the keel to both the draught and depth controls, run directly without a
		// trigger.
		setKeel.DoExecute(null);

		var hud = Place("Hud");
		// The HUD is built inactive and switched on before AssignControlsToGUICommand links the
		// controls to its GUIs.
		hud.SetActive(false);
		var needle = Place("Needle", hud);
		needle.transform.localEulerAngles = new Vector3(0, 10, 0);
		var compass = Place<Compass>("Compass", hud);
		compass.compass = needle;
		compass.compassControl = compassControl;
		var sonarObject = Place("Sonar", hud);
		sonarObject.AddComponent<KGFUILocalize>().key = "DecimalSeparator";
		var sonar = sonarObject.AddComponent<Sonar>();
		sonar.waterDepthLabel = Place<UILabel>("Depth", sonarObject);
		sonar.draughtLabel = Place<UILabel>("Draught", sonarObject);
		var rudderGui = Place<RudderGUI>("RudderGui", hud);
		rudderGui.gameObject.AddComponent<KGFUILocalize>().key = "DecimalSeparator";
		rudderGui.displayArrow = Place("Arrow", hud);
		rudderGui.label = Place<UILabel>("Angle", hud);
		var assign = Place<AssignControlsToGUICommand>("Assign");
		assign.rudderGUI = rudderGui;
		assign.sonarGUI = sonar;
		assign.rudder = ship.rudderControl;
		assign.draught = draught;
		assign.waterDepth = depth;
		hud.SetActive(true);
		assign.DoExecute(null);
		ship.rudderControl.Value = 0.5f;
		EngineLoop.RunSeconds(10);

		// The needle started at local y 10; with the compass reading 270 it is expected at 280.
		Assert.Equal(280f, needle.transform.localEulerAngles.y, 1);
		// The sonar shows the depth and the negated draught with two decimals, the "," separator
		// and " m".
		Assert.Equal(Util.GetFloatToString(depth.Value, 2, ",") + " m", sonar.waterDepthLabel.text);
		Assert.StartsWith("9,", sonar.waterDepthLabel.text);
		Assert.Equal(Util.GetFloatToString(-draught.Value, 2, ",") + " m", sonar.draughtLabel.text);
		Assert.StartsWith("0,6", sonar.draughtLabel.text);
		// A rudder value of 0.5 shows as "15°", and the arrow is turned 15 degrees about z.
		Assert.Equal("15°", rudderGui.label.text);
		Assert.Equal(15f, rudderGui.displayArrow.transform.eulerAngles.z, 1);
	}

	[Fact]
	public void TheSonarWithoutADepthLabelStillSetsItsGroundBar()
	{
		var depth = Place<WaterDepthControl>("Depth");
		// Depth 6 with no depth label assigned; the ground bar's y scale is expected at 0.8 after
		// one frame.
		depth.Value = 6;
		var sonarObject = Place("Sonar");
		sonarObject.SetActive(false);
		sonarObject.AddComponent<KGFUILocalize>().key = "DecimalSeparator";
		var sonar = sonarObject.AddComponent<Sonar>();
		sonar.upperLimitwaterDepthLabel = Place<UILabel>("Upper", sonarObject);
		sonar.lowerLimitwaterDepthLabel = Place<UILabel>("Lower", sonarObject);
		sonar.ground = Place<UIWidget>("Ground", sonarObject);
		sonar.waterDepth = depth;
		sonarObject.SetActive(true);
		EngineLoop.RunFrame();

		Assert.Equal(0.8f, sonar.ground.transform.localScale.y, 3);
	}

	[Fact]
	public void TheInfoBoxAndMapperWriteTheirLabelsAndCapTheDepth()
	{
		var ship = Place<Rigidbody>("Ship");
		ship.useGravity = false;
		// Speed 5 m/s from (3, 0, 4) is 9.72 knots; with maxVelocity 20 the label is expected to
		// show knots / 20 * 32, about 15.55.
		ship.velocity = new Vector3(3, 0, 4);
		// Yawed 45°, which the info box is expected to show as "45 Grad" through the map system's
		// target.
		ship.transform.rotation = Quaternion.Euler(0, 45, 0);
		Place<Wind>("Wind").power = 12.5f;
		var velocity = Place<VelocityControl>("Velocity");
		velocity.movingObject = ship;
		velocity.maxVelocity = 20;
		var depth = Place<WaterDepthControl>("Depth");
		// 60 m of depth is above the cap and shows as ">50 m".
		depth.Value = 60;
		var compass = Place<CompassControl>("Compass");
		compass.Value = 30;
		var map = Place<KGFMapSystem>("Map");
		map.SetTarget(ship.gameObject);

		var box = Place("InfoBox");
		box.SetActive(false);
		box.AddComponent<KGFUILocalize>().key = ".";
		var info = box.AddComponent<InfoBox>();
		info.velocityControl = velocity;
		info.velocityLabel = Place<UILabel>("Speed", box);
		info.waterDepthControl = depth;
		info.waterDepthLabel = Place<UILabel>("Depth", box);
		info.mapSystem = map;
		info.directionLabel = Place<UILabel>("Heading", box);
		info.windPowerLabel = Place<UILabel>("Wind", box);
		box.SetActive(true);
		var mapper = Place<GuiMaper>("Mapper");
		mapper.velocity = velocity;
		mapper.velocityLabel = Place<UILabel>("Speed", mapper.gameObject);
		mapper.compass = compass;
		mapper.compassGraphic = Place<UISprite>("Rose", mapper.gameObject);
		EngineLoop.RunFrames(2);

		float knots = 5 / 0.514444f;
		Assert.Equal(Util.GetFloatToString(knots / 20 * 32, 2, ".") + " kn", info.velocityLabel.text);
		Assert.Equal(">50 m", info.waterDepthLabel.text);
		Assert.Equal("45 Grad", info.directionLabel.text);
		Assert.Equal("12.5 kn", info.windPowerLabel.text);
		// The mapper's label shows the speed of 5 and its rose turns by the compass's 30.
		Assert.Equal("5", mapper.velocityLabel.text);
		Assert.Equal(30f, mapper.compassGraphic.transform.eulerAngles.z, 1);
	}

	// Job 59.
	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void TheAIShipFollowsItsSpline(bool lowQualityHacks)
	{
		Water();
		var ship = BuildShip("AIShip", new Vector3(0, 0.4f, 0));
		var route = Place("Route");
		// The route stays inactive while its points are placed and the controller set up, so all
		// four points exist before it switches on.
		route.SetActive(false);
		var points = new[] { new Vector3(0, 0, 0), new Vector3(0, 0, 60), new Vector3(40, 0, 140), new Vector3(120, 0, 180) };
		foreach (var p in points)
			Place("Point", route).transform.position = p;
		var ai = route.AddComponent<SimpleAIController>();
		ai.rudder = ship.rudder;
		ai.thruster = ship.thruster;
		ai.indexForward = 10;
		// The theory runs with and without lowQualityHacks; with them the ship may stop up to
		// lowQualityDistance 30 from the last point instead of 10.
		ai.lowQualityHacks = lowQualityHacks;
		ai.lowQualityDistance = 30;
		route.SetActive(true);
		EngineLoop.RunSeconds(5);
		// After 5 s the AI has set full thrust and is still working.
		Assert.Equal(1f, ship.thrust.Value);
		Assert.True(ai.working);

		var interpolator = route.GetComponent<SplineInterpolator>();
		float worst = 0;
		// Up to 120 steps of half a second, 60 s in all, ending early once the AI stops working;
		// worst is the largest horizontal distance from the ship to the nearest spline point.
		for (int i = 0; i < 120 && ai.working; i++)
		{
			EngineLoop.RunSeconds(0.5f);
			var p = ship.go.transform.position;
			var near = interpolator.GetNearNode(p, 0, 100, false).Point;
			worst = Mathf.Max(worst, Vector2.Distance(new Vector2(p.x, p.z), new Vector2(near.x, near.z)));
		}
		Assert.True(worst < 15, "off the route by " + worst);
		Assert.False(ai.working);
		Assert.Equal(0f, ship.thrust.Value);
		// The cheap steering stops once the last node lies within lowQualityDistance.
		Assert.True(Vector3.Distance(ship.go.transform.position, points[3]) < (lowQualityHacks ? ai.lowQualityDistance : 10), "ended at " + ship.go.transform.position);
		// It ends heading 30 to 120 degrees, turned towards the last leg from (40, 140) to (120,
		// 180), which points about 63°.
		Assert.InRange(Heading(ship.go.transform), 30f, 120f);
	}

	[Fact]
	public void AnAIControllerMovesItsObjectAlongTheSplineAndStopsAtTheEnd()
	{
		var boat = Place("Boat");
		var route = Place("Route");
		route.SetActive(false);
		foreach (var p in new[] { new Vector3(0, 0, 0), new Vector3(0, 0, 20), new Vector3(20, 0, 40) })
			Place("Point", route).transform.position = p;
		var ai = route.AddComponent<AIController>();
		ai.controlledObject = boat.transform;
		// At 5 m/s the 20 m plus 28.3 m route takes under 10 s, so 20 s is enough to stop within 5
		// m of the last point.
		ai.velocity = 5;
		ai.angularVelocity = 5;
		ai.indexForward = 5;
		route.SetActive(true);
		EngineLoop.RunSeconds(20);
		Assert.False(ai.working);
		Assert.True(Vector3.Distance(new Vector3(20, 0, 40), boat.transform.position) < 5, "at " + boat.transform.position);
	}

	[Fact]
	public void AShipStaysOnItsTargetUntilThePlayerSteers()
	{
		Water();
		Keys("ShipLeft", KeyCode.A);
		var ship = BuildShip("Ship", new Vector3(0, 0.4f, 0));
		// Half thrust keeps the ship moving so the rudders can turn it.
		ship.thrust.Value = 0.5f;
		var target = Place("Target");
		var forward = Place("Ahead", ship.go);
		forward.transform.localPosition = new Vector3(0, 0, 30);
		var autopilot = Inactive<StayOnTargetController>("Autopilot", ship.go);
		autopilot.target = target.transform;
		autopilot.forwardPoint = forward.transform;
		autopilot.shipPosition = ship.go.transform;
		autopilot.rudders = new[] { ship.rudder };
		autopilot.boolControl = Place<BoolControl>("Autopilot on");
		autopilot.boolControl.Value = true;
		// Switched on only after its references are set and boolControl is true.
		autopilot.gameObject.SetActive(true);
		var on = Place<ControllStayOnTargetCommand>("On");
		on.controller = autopilot;
		on.active = true;
		EngineLoop.RunFrame();
		// The command switches the autopilot on after the first frame.
		on.DoExecute(null);
		// The target at (40, 0, 30) lies ahead to starboard; after 10 s the rudder is positive and
		// the heading 10 to 120.
		target.transform.position = new Vector3(40, 0, 30);
		EngineLoop.RunSeconds(10);
		Assert.True(ship.rudderControl.Value > 0);
		Assert.InRange(Heading(ship.go.transform), 10f, 120f);

		// Pressing ShipLeft hands control back: the autopilot's bool turns false and the rudder is
		// centred, still 0 a second later.
		Input.PressKey(KeyCode.A);
		EngineLoop.RunFrames(2);
		Assert.False(autopilot.boolControl.Value);
		Assert.Equal(0f, ship.rudderControl.Value);
		EngineLoop.RunSeconds(1);
		Assert.Equal(0f, ship.rudderControl.Value);
	}

	[Fact]
	public void TwoShipsAreKeptAbreastOfTheirMiddle()
	{
		var a = Place("A");
		var b = Place("B");
		a.transform.position = new Vector3(-10, 0, 0);
		b.transform.position = new Vector3(10, 0, 0);
		var thrustA = Place<ThrusterControl>("ThrustA", a);
		var thrustB = Place<ThrusterControl>("ThrustB", b);
		var middle = Place("Middle");
		middle.SetActive(false);
		var between = middle.AddComponent<BetweenBehaviour>();
		var sync = middle.AddComponent<SyncShipMovement>();
		sync.target1 = a.transform;
		sync.target2 = b.transform;
		sync.targetControls1 = new[] { thrustA };
		sync.targetControls2 = new[] { thrustB };
		middle.SetActive(true);
		// With the ships level, each gets 0.5 thrust.
		EngineLoop.RunFrame();
		Assert.Equal(0.5f, thrustA.Value);

		// A moves 6 ahead of B, so its thrust is expected to fall below B's.
		a.transform.position += new Vector3(0, 0, 6);
		EngineLoop.RunFrames(3);
		Assert.True(thrustA.Value < thrustB.Value, thrustA.Value + " vs " + thrustB.Value);
	}

	// Job 61.
	[Fact]
	public void TheAnchorDropsHoldsAndIsLifted()
	{
		var bow = Place("Bow");
		var gear = Place("AnchorGear", bow);
		var ropeObject = Place("AnchorRope", gear);
		ropeObject.AddComponent<Rigidbody>().isKinematic = true;
		ropeObject.AddComponent<ConfigurableJoint>();
		var rope = ropeObject.AddComponent<QuickRope2>();
		var anchor = Place<AttachOnCollision>("Anchor", gear);
		anchor.gameObject.AddComponent<Rigidbody>().isKinematic = true;
		anchor.gameObject.AddComponent<SphereCollider>();
		anchor.transform.position = new Vector3(0, -1, 0);
		rope.ropeEnd = anchor.gameObject;
		var onDeck = Place("AnchorOnDeck", bow);
		var locatorStart = Place("LocatorStart", bow);
		var locatorEnd = Place("LocatorEnd", bow);
		locatorEnd.transform.position = new Vector3(0, -1, 0);
		var control = Inactive<AnchorControl>("AnchorControl", bow);
		control.anchor = rope;
		control.anchorObject = anchor;
		control.anchorParent = gear;
		control.visualAnchorWhenNotInUse = onDeck;
		control.locatorStart = locatorStart.transform;
		control.locatorEnd = locatorEnd.transform;
		control.minLength = 2;
		var log = LogUnder(control);
		control.gameObject.SetActive(true);
		// The seabed is placed after the control switches on; its top is at -12.
		var seabed = Seabed(-12);
		EngineLoop.RunFrame();
		// The first frame stows the anchor: the gear is off and the deck anchor shows.
		Assert.False(gear.activeSelf);
		Assert.True(onDeck.activeSelf);

		var drop = Place<UseAnchorCommand>("Drop");
		drop.control = control;
		drop.DoExecute(null);
		// Within 1.5 s of the drop the anchor is below -8 and the rope longer than 8.
		EngineLoop.RunSeconds(1.5f);
		Assert.False(onDeck.activeSelf);
		Assert.True(anchor.transform.position.y < -8, "anchor at " + anchor.transform.position);
		Assert.True(rope.RopeLength > 8, "rope " + rope.RopeLength);
		// The collision is delivered by hand with the seabed's collider; a second later the anchor
		// is kinematic and parented to the seabed.
		anchor.SendMessage("OnCollisionEnter", new Collision(seabed.collider));
		EngineLoop.RunSeconds(1);
		Assert.True(anchor.rigidbody.isKinematic, "not stuck");
		Assert.Same(seabed.transform, anchor.transform.parent);
		float held = anchor.transform.position.y;

		var lift = Place<UseAnchorCommand>("Lift");
		lift.control = control;
		lift.liftAnchor = true;
		// Lifting re-parents the anchor to the gear at once and raises it over 1 m in 0.5 s; 4 s
		// later the lift is done, logged once, and the anchor rests at locatorEnd.
		lift.DoExecute(null);
		EngineLoop.RunSeconds(0.5f);
		Assert.Same(gear.transform, anchor.transform.parent);
		Assert.True(anchor.transform.position.y > held + 1, "not rising from " + held);
		EngineLoop.RunSeconds(4);
		Assert.Equal(new[] { "OnLiftFinished" }, log.events);
		Assert.False(gear.activeSelf);
		Assert.True(onDeck.activeSelf);
		Assert.Equal(locatorEnd.transform.position, anchor.transform.position);
	}

	// Job 62.
	[Fact]
	public void AThrownRopeAttachesToWhatItHits()
	{
		var cam = Place<Camera>("Camera");
		// The camera stands behind and above the thrower; a click at the screen centre aims along
		// +z at the bollard 12 m ahead.
		cam.transform.position = new Vector3(0, 3, -2);
		var thrower = Place("Thrower");
		thrower.transform.position = new Vector3(0, 2, 0);
		thrower.AddComponent<Rigidbody>().isKinematic = true;
		var rope = thrower.AddComponent<QuickRope2>();
		rope.maxRopeLength = 30;
		var end = Place<AttachOnCollision>("RopeEnd");
		end.gameObject.AddComponent<Rigidbody>().isKinematic = true;
		end.rigidbody.mass = 100;
		end.transform.position = new Vector3(0, 3, 0);
		rope.ropeEnd = end.gameObject;
		var shoot = Place<ShootRope>("ShootRope");
		shoot.cam = cam;
		shoot.rope = rope;
		shoot.force = 300;
		var bollard = Place<BoxCollider>("Bollard");
		bollard.transform.position = new Vector3(0, 0, 12);
		EngineLoop.RunFrame();

		// Press and release fall on separate frames; after 0.5 s the rope is in free fall, the end
		// beyond z 2 and the rope longer than 2.5.
		Input.SetMousePosition(new Vector3(Screen.width / 2, Screen.height / 2, 0));
		Input.PressMouseButton(0);
		EngineLoop.RunFrame();
		Input.ReleaseMouseButton(0);
		EngineLoop.RunSeconds(0.5f);
		Assert.True(rope.FreeFallMode, "not thrown");
		Assert.True(end.transform.position.z > 2, "end at " + end.transform.position);
		Assert.True(rope.RopeLength > 2.5f, "rope " + rope.RopeLength);

		// After the hit the end is parented to the bollard and stays where it was over the next
		// second.
		end.SendMessage("OnCollisionEnter", new Collision(bollard));
		var stuck = end.transform.position;
		EngineLoop.RunSeconds(1);
		Assert.Same(bollard.transform, end.transform.parent);
		Assert.Equal(stuck, end.transform.position);
	}

	[Fact]
	public void TheRopeThrowerConnectsTowsAndLetsGo()
	{
		var ship = Place("Ship");
		var ropeObject = Place("Rope", ship);
		ropeObject.AddComponent<Rigidbody>().isKinematic = true;
		var rope = ropeObject.AddComponent<QuickRope2>();
		rope.ropeEnd = Place("RopeEnd");
		rope.ropeEnd.AddComponent<Rigidbody>().isKinematic = true;
		rope.ropeEnd.transform.position = Vector3.up;
		var thrower = Place<ThrowController>("Thrower", ship);
		thrower.rope = rope;
		var boat = Place<TowHotspot>("Boat");
		boat.gameObject.AddComponent<Rigidbody>().useGravity = false;
		// A drag of 20 keeps the boat from coasting, so it moves mainly while pulled.
		boat.rigidbody.drag = 20;
		boat.transform.position = new Vector3(0, 0, -10);

		var tow = Place<ChangeThrowingModeCommand>("TowMode");
		tow.mode = ThrowController.ThrowingMode.Tow;
		var hotspot = Place<SetTowHotspot>("Hotspot");
		hotspot.tow = boat;
		var point = Place("Bitt");
		point.transform.position = new Vector3(0, 0, -8);
		var connect = Place<ConnectRopeThrowerCommand>("Connect");
		connect.throwController = thrower;
		connect.connectedPoint = point.transform;
		var inTowMode = Place<ThrowModeCondition>("InTowMode");
		inTowMode.mode = ThrowController.ThrowingMode.Tow;
		EngineLoop.RunFrame();
		Assert.False(inTowMode.CheckFulfilled());
		// Tow mode plus a hotspot makes the InTowMode condition hold.
		tow.DoExecute(null);
		hotspot.DoExecute(null);
		Assert.True(inTowMode.CheckFulfilled());
		// Connecting to the bitt at z -8, 8 m from the rope at the origin, gives a rope of 8.
		connect.DoExecute(null);
		Assert.Equal(8f, rope.RopeLength, 3);

		// The ship moves 0.1 per frame for 100 frames, 10 m in all; the boat is pulled past z -3
		// and stays within 10.5 of the rope.
		for (int i = 0; i < 100; i++)
		{
			ship.transform.position += new Vector3(0, 0, 0.1f);
			EngineLoop.RunFrame();
		}
		Assert.True(boat.transform.position.z > -3, "boat at " + boat.transform.position);
		Assert.True(Vector3.Distance(boat.transform.position, ropeObject.transform.position) < 10.5f);

		var letGo = Place<DisconnetRopeThrowerCommand>("LetGo");
		letGo.ropeThrower = thrower;
		// After letting go, moving the ship 5 m leaves the boat within 0.1 of where it was.
		letGo.DoExecute(null);
		float z = boat.transform.position.z;
		ship.transform.position += new Vector3(0, 0, 5);
		EngineLoop.RunSeconds(1);
		Assert.InRange(boat.transform.position.z, z - 0.1f, z + 0.1f);

		var reload = Place<ImmediateReloadRopeThrowerCommand>("Reload");
		reload.ropeThrower = thrower;
		// Reloading puts the end 1 above the rope object and the length back to 1.
		reload.DoExecute(null);
		Assert.Equal(ropeObject.transform.position + Vector3.up, rope.ropeEnd.transform.position);
		Assert.Equal(1f, rope.RopeLength, 3);
	}

	[Fact]
	public void RopeCommandsPayOutAttachAndLetGo()
	{
		var ropeObject = Place("Rope");
		ropeObject.AddComponent<Rigidbody>().isKinematic = true;
		var rope = ropeObject.AddComponent<QuickRope2>();
		rope.ropeEnd = Place("RopeEnd");
		rope.ropeEnd.AddComponent<Rigidbody>().isKinematic = true;
		// The end starts 5 m along z; the crate 3 m along x is attached at the rope's end.
		rope.ropeEnd.transform.position = new Vector3(0, 0, 5);
		var crate = Place<Rigidbody>("Crate");
		crate.useGravity = false;
		crate.transform.position = new Vector3(3, 0, 0);
		EngineLoop.RunFrame();

		var attach = Place<AttachRopeWithObjectCommand>("Attach");
		attach.rope = rope;
		attach.connectWithObject = crate.gameObject;
		attach.connectWithEnd = true;
		attach.centerOnIndex = true;
		attach.DoExecute(null);
		// The last joint in GetJoints is expected at the crate's position.
		Near(rope.GetJoints()[rope.GetJoints().Count - 1].transform.position, crate.transform.position);
		var joints = Place<ChangeJointsCommand>("Free joints");
		joints.rope = rope;
		joints.motion = ConfigurableJointMotion.Free;
		joints.DoExecute(null);
		Assert.Equal(ConfigurableJointMotion.Free, rope.GetJoints()[0].GetComponent<ConfigurableJoint>().yMotion);
		var payOut = Place<FreeFallModeRopeCommand>("PayOut");
		payOut.rope = rope;
		// Free fall with a maximum of 12: moving the end to z 20 leaves the rope at 12.
		payOut.maxLength = 12;
		payOut.DoExecute(null);
		Assert.True(rope.FreeFallMode);
		Assert.Equal(12f, rope.maxRopeLength);

		rope.ropeEnd.transform.position = new Vector3(0, 0, 20);
		EngineLoop.RunFrames(2);
		Assert.Equal(12f, rope.RopeLength);
		var letGo = Place<DisconnectRopeCommand>("LetGo");
		letGo.rope = rope;
		letGo.obj = crate.gameObject;
		// After the crate is let go and the rope settings are applied again, the rope follows the
		// end to length 20 while the crate moves less than 0.05.
		letGo.DoExecute(null);
		var crateAt = crate.transform.position;
		var relay = Place<ApplyRopeSettingsCommand>("Relay");
		relay.rope = rope;
		relay.DoExecute(null);
		EngineLoop.RunFrames(2);
		Assert.Equal(20f, rope.RopeLength, 3);
		Near(crateAt, crate.transform.position, 0.05f);
	}

	// Jobs 63 and 64.
	[Fact]
	public void TheWaterCannonsParticlesShrinkAFireUntilItIsOut()
	{
		// Keys() with no pairs still places a KeyManager.
		Keys();
		var cannonObject = Place("Cannon");
		cannonObject.SetActive(false);
		var cannon = cannonObject.AddComponent<WaterCannon>();
		cannon.origin = Place("Nozzle", cannonObject).transform;
		cannon.direction = Place("Aim", cannonObject).transform;
		cannon.direction.position = new Vector3(0, 0, 1);
		var jet = Place<ParticleEmitter>("Jet", cannonObject);
		jet.emit = false;
		cannon.particleEmits = new[] { jet };
		cannon.isShooting = Place<BoolGameFlag>("Shooting");
		cannon.forceControl = Place<WaterCannonForceControl>("Force");
		var controller = Place("CannonController");
		controller.SetActive(false);
		var aim = controller.AddComponent<WaterCannonController>();
		aim.waterCannonCamera = Place<Camera>("CannonCamera");
		aim.leftHorizontal = Place<WaterCannonControl>("H", controller);
		aim.leftVertical = Place<WaterCannonControl>("V", controller);
		aim.leftForce = cannon.forceControl;
		controller.SetActive(true);
		// cannon.controller is set after the controller's object switches on and before the
		// cannon's does.
		cannon.controller = aim;
		var cannonLog = LogUnder(cannon);
		cannonObject.SetActive(true);

		var fireObject = Place("Fire");
		fireObject.SetActive(false);
		fireObject.transform.position = new Vector3(0, 0, 10);
		fireObject.AddComponent<BoxCollider>();
		var fire = fireObject.AddComponent<Fire>();
		fire.particle = Place<ParticleSystem>("Flames", fireObject);
		fire.particle.emissionRate = 20;
		fire.particleSmoke = Place<ParticleSystem>("Smoke", fireObject);
		fire.fillSprite = Place<UIFilledSprite>("Bar", fireObject);
		var fireLog = LogUnder(fire);
		fireObject.SetActive(true);

		var start = Place<StartWaterCannonCommand>("Start");
		start.cannon = cannon;
		// The scroll wheel reads 0.5 for one frame before the start; the jet's velocity is then
		// (0, 0, 22.5) along the aim.
		Input.SetAxis("Mouse ScrollWheel", 0.5f);
		EngineLoop.RunFrame();
		Input.SetAxis("Mouse ScrollWheel", 0);
		start.DoExecute(null);
		EngineLoop.RunFrame();
		Assert.True(jet.emit);
		Assert.Equal(new Vector3(0, 0, 22.5f), jet.worldVelocity);
		Assert.Equal(new[] { "OnStartShoot" }, cannonLog.events);
		// Mouse X at 0.02 for one frame moves the horizontal control to 0.3.
		Input.SetAxis("Mouse X", 0.02f);
		EngineLoop.RunFrame();
		Input.SetAxis("Mouse X", 0);
		Assert.Equal(0.3f, aim.leftHorizontal.Value, 3);

		// Ten sprayed frames halve the fire: the rate drops from 20 to 10, one per hit, the
		// percent reads 0.5 and no event has run yet.
		for (int i = 0; i < 10; i++)
		{
			EngineLoop.RunFrame();
			Spray(jet);
		}
		Assert.Equal(10, fire.particle.emissionRate, 3);
		Assert.Equal(0.5f, fire.GetPercent(), 3);
		Assert.Empty(fireLog.events);
		// Twelve more frames give the ten hits still needed with two to spare; the fire is out,
		// its flames stopped and its collider off.
		for (int i = 0; i < 12; i++)
		{
			EngineLoop.RunFrame();
			Spray(jet);
		}
		Assert.Equal(new[] { "OnExtinction" }, fireLog.events);
		Assert.False(fire.particle.isPlaying);
		Assert.False(fireObject.collider.enabled);

		// Running the start command again stops the cannon: emit off, the shooting flag false and
		// OnStopShoot logged.
		start.DoExecute(null);
		EngineLoop.RunFrame();
		Assert.False(jet.emit);
		Assert.False(cannon.isShooting.value);
		Assert.Equal(new[] { "OnStartShoot", "OnStopShoot" }, cannonLog.events);
	}

	[Fact]
	public void AFireRegrowsWithoutHitsAndReignitesWhenIncinderating()
	{
		var fireObject = Place("Fire");
		fireObject.SetActive(false);
		fireObject.AddComponent<BoxCollider>();
		var fire = fireObject.AddComponent<Fire>();
		fire.particle = Place<ParticleSystem>("Flames", fireObject);
		// A rate of 4 makes each hit a quarter: 4 to 3 is 0.75, above executeOnPercent 0.6, and 3
		// to 2 is 0.5, which runs OnExtinction and meets the LessEquals 0.5 condition.
		fire.particle.emissionRate = 4;
		fire.particleSmoke = Place<ParticleSystem>("Smoke", fireObject);
		fire.fillSprite = Place<UIFilledSprite>("Bar", fireObject);
		fire.executeOnPercent = 0.6f;
		fire.incinderateTimeLimit = 1;
		var log = LogUnder(fire);
		fireObject.SetActive(true);
		var half = Place<FireExtinctionCondition>("HalfOut");
		half.fire = fire;
		half.valueToCheck = 0.5f;
		half.compareMode = FireExtinctionCondition.CompareMode.LessEquals;
		EngineLoop.RunFrame();

		fireObject.SendMessage("OnParticleCollision", fireObject);
		Assert.Empty(log.events);
		fireObject.SendMessage("OnParticleCollision", fireObject);
		Assert.Equal(new[] { "OnExtinction" }, log.events);
		Assert.True(half.CheckFulfilled());
		// Without hits for 10 s the fire grows back to rate 4 and full percent, and the condition
		// no longer holds.
		EngineLoop.RunSeconds(10);
		Assert.Equal(4, fire.particle.emissionRate, 3);
		Assert.Equal(1, fire.GetPercent());
		Assert.False(half.CheckFulfilled());

		var incinderate = Place<IncinderateFireCommand>("Incinderate");
		incinderate.fire = fire;
		// After incinderate, four hits put the fire out and disable its collider; past the time
		// limit of 1 s it reignites with OnIncinderate, the collider back on and the rate at 4.
		incinderate.DoExecute(null);
		for (int i = 0; i < 4; i++)
			fireObject.SendMessage("OnParticleCollision", fireObject);
		Assert.False(fireObject.collider.enabled);
		EngineLoop.RunSeconds(1.5f);
		Assert.Contains("OnIncinderate", log.events);
		Assert.True(fireObject.collider.enabled);
		Assert.Equal(4, fire.particle.emissionRate, 3);
		Assert.Equal(1, fire.GetPercent());

		var stop = Place<PlayFireCommand>("Stop");
		stop.fire = fire;
		stop.play = false;
		stop.extinctOnStop = true;
		// Stopping with extinctOnStop marks the fire extinctioned and stops the flames.
		stop.DoExecute(null);
		Assert.True(fire.extinctioned);
		Assert.False(fire.particle.isPlaying);
	}

	// Job 65.
	[Fact]
	public void ACastawayWithinRangeIsRescuedAndOneOutOfRangeIsNot()
	{
		Keys("RescuePerson", KeyCode.Space);
		var ship = Place<BoxCollider>("Ship");
		var near = Inactive<CastAway>("Near");
		var nearLog = LogUnder(near);
		var far = Inactive<CastAway>("Far");
		var farLog = LogUnder(far);
		var gameObject = Place("Rescue");
		gameObject.SetActive(false);
		var game = gameObject.AddComponent<RescueGame>();
		// With triggerZoneControlled, the castaway to rescue is read from castAwayRef, which the
		// zone's command fills.
		game.triggerZoneControlled = true;
		game.castAwayRef = Place<FixedGameObjectRef>("CastAwayInRange");
		var fx = Place<AudioSourceControl>("RescueSound");
		fx.gameObject.AddComponent<AudioSource>().clip = new AudioClip { length = 2 };
		game.rescueFX = fx;
		var gameLog = LogUnder(game);
		gameObject.SetActive(true);
		var zone = Place<SphereCollider>("NearZone", near.gameObject);
		zone.gameObject.AddComponent<CollisionTrigger>();
		var inRange = Place<SetFixedReferenceCommand>("InRange", zone.gameObject);
		inRange.referenceToSet = game.castAwayRef;
		inRange.target = near.gameObject;
		near.gameObject.SetActive(true);
		far.gameObject.SetActive(true);
		var takeAboard = Place<TriggerRescueCommand>("TakeAboard");
		takeAboard.rescue = game;
		EngineLoop.RunFrame();

		// Space while castAwayRef is still empty gives OnRescueFailed.
		Input.PressKey(KeyCode.Space);
		EngineLoop.RunFrame();
		Input.ReleaseKey(KeyCode.Space);
		Assert.Equal(new[] { "OnRescueFailed" }, gameLog.events);

		EngineLoop.RunFrame();
		// OnTriggerEnter with the ship's collider runs the zone's command, which sets castAwayRef
		// to Near; the next Space rescues and plays the 2 s sound, and TakeAboard passes OnRescue
		// to Near only.
		zone.SendMessage("OnTriggerEnter", ship);
		Input.PressKey(KeyCode.Space);
		EngineLoop.RunFrame();
		Input.ReleaseKey(KeyCode.Space);
		Assert.Equal(new[] { "OnRescueFailed", "OnRescue" }, gameLog.events);
		Assert.True(fx.isPlaying());
		takeAboard.DoExecute(null);
		Assert.Equal(new[] { "OnRescue" }, nearLog.events);
		Assert.Empty(farLog.events);
	}

	[Fact]
	public void AClickOnACastawayRescuesItOnceUntilItIsInTheWaterAgain()
	{
		Keys("RescuePerson", KeyCode.Mouse0);
		var person = Inactive<CastAway>("Person");
		person.gameObject.AddComponent<SphereCollider>();
		person.transform.position = new Vector3(0, 0, 20);
		var log = LogUnder(person);
		person.gameObject.SetActive(true);
		var gameObject = Place("Rescue");
		gameObject.SetActive(false);
		// The rescue object's camera sits at the origin looking along +z, with the person 20 m
		// straight ahead.
		gameObject.AddComponent<Camera>();
		var game = gameObject.AddComponent<RescueGame>();
		game.rescueFX = Place<AudioSourceControl>("Sound");
		var gameLog = LogUnder(game);
		gameObject.SetActive(true);
		var takeAboard = Place<TriggerRescueCommand>("TakeAboard");
		takeAboard.rescue = game;
		EngineLoop.RunFrame();
		Assert.Empty(gameLog.events);
		// A click before the mouse is placed on the person gives OnRescueFailed.
		Input.PressKey(KeyCode.Mouse0);
		EngineLoop.RunFrame();
		Input.ReleaseKey(KeyCode.Mouse0);
		EngineLoop.RunFrame();
		Assert.Equal(new[] { "OnRescueFailed" }, gameLog.events);

		// A click at the screen centre lands on the person's sphere and logs OnRescue.
		Input.SetMousePosition(new Vector3(Screen.width / 2, Screen.height / 2, 0));
		Input.PressKey(KeyCode.Mouse0);
		EngineLoop.RunFrame();
		Input.ReleaseKey(KeyCode.Mouse0);
		Assert.Equal("OnRescue", gameLog.events[1]);
		takeAboard.DoExecute(null);
		// The second Rescue adds nothing; the log keeps one OnRescue until CastAwayAgainCommand
		// puts the person back, after which Rescue logs again.
		person.Rescue();
		Assert.Equal(new[] { "OnRescue" }, log.events);
		var again = Place<CastAwayAgainCommand>("Again");
		again.tomHanks = person;
		again.DoExecute(null);
		person.Rescue();
		Assert.Equal(2, log.events.Count);
	}

	// Job 66.
	[Fact]
	public void TheMinimapTurnsWithTheShipAndZooms()
	{
		var ship = Place("Ship");
		ship.transform.rotation = Quaternion.Euler(0, 60, 0);
		var map = Place<KGFMapSystem>("Map");
		map.SetTarget(ship);
		var needle = Place<MinimapNorth>("North");
		needle.mapSystem = map;
		var zoom = Place<ZoomFromKGF>("Zoom");
		zoom.mapsystem = map;
		var zoomIn = Place<KGFMapZoomCommand>("ZoomIn");
		zoomIn.system = map;
		var full = Place<KGFMapFullCommand>("Full");
		full.system = map;
		var isFull = Place<MinimapFullCondition>("IsFull");
		isFull.mapSystem = map;
		isFull.valueToCheck = true;
		var icon = Place<KGFMapIcon>("Waypoint");
		var rename = Place<ChangeWaypointNameCommand>("Rename");
		rename.icon = icon;
		rename.name = "Harbour";
		EngineLoop.RunFrame();
		// The north needle follows the ship's 60° heading on z, and the zoom starts at scale 1.
		Assert.Equal(60f, needle.transform.localEulerAngles.z, 1);
		Assert.Equal(1f, zoom.transform.localScale.x, 3);

		// One zoom step gives scale 0.4, full mode meets the condition, and the icon's tooltip
		// becomes "Harbour".
		zoomIn.DoExecute(null);
		full.DoExecute(null);
		rename.DoExecute(null);
		ship.transform.rotation = Quaternion.Euler(0, 90, 0);
		EngineLoop.RunFrame();
		Assert.Equal(90f, needle.transform.localEulerAngles.z, 1);
		Assert.Equal(0.4f, zoom.transform.localScale.x, 3);
		Assert.True(isFull.CheckFulfilled());
		Assert.Equal("Harbour", icon.toolTipText);

		// In static mode the needle keeps 90 though the ship turns to 10.
		map.SetModeStatic(true);
		ship.transform.rotation = Quaternion.Euler(0, 10, 0);
		EngineLoop.RunFrame();
		Assert.Equal(90f, needle.transform.localEulerAngles.z, 1);
	}

	// Job 37.
	[Fact]
	public void TheCamerasFollowTheShip()
	{
		var ship = Place("Ship");
		var observer = Place<ObserverCameraController>("Observer");
		observer.target = ship.transform;
		observer.transform.position = new Vector3(0, 10, -50);
		var shoulder = Place<ShoulderCameraController>("Shoulder");
		shoulder.target = ship.transform;
		shoulder.transform.position = new Vector3(10, -20, -60);
		EngineLoop.RunFrame();
		// The observer at (0, 10, -50) faces the ship at the origin; the shoulder camera is placed
		// at (10, 3, -50), keeping its x, 3 up and 50 behind.
		Near(new Vector3(0, -10, 50).normalized, observer.transform.forward);
		Near(new Vector3(10, 3, -50), shoulder.transform.position);

		// The shoulder camera is dragged along, never more than 50 behind.
		for (int i = 0; i < 100; i++)
		{
			ship.transform.position += Vector3.forward;
			EngineLoop.RunFrame();
		}
		// With the ship at z 100 the shoulder camera sits at z 50, 50 behind, while the observer
		// stays where it was.
		Near(new Vector3(10, 3, 50), shoulder.transform.position);
		Near(new Vector3(0, 10, -50), observer.transform.position);

		// A jump to z 400 turned towards +x moves the observer to x 150 with z between 350 and
		// 370, and turns the shoulder camera to 90.
		ship.transform.position = new Vector3(0, 0, 400);
		ship.transform.rotation = Quaternion.Euler(0, 90, 0);
		EngineLoop.RunFrame();
		var jumped = observer.transform.position;
		Assert.Equal(150f, jumped.x, 1);
		Assert.InRange(jumped.z, 350f, 370f);
		Assert.Equal(90f, shoulder.transform.eulerAngles.y, 1);
	}

	// Job 38.
	[Fact]
	public void APlayerWalksOnAMovingDeck()
	{
		Keys("EgoForward", KeyCode.W);
		var deck = Place<BoxCollider>("Deck");
		deck.size = new Vector3(20, 1, 40);
		deck.transform.position = new Vector3(0, -0.5f, 0);
		deck.gameObject.layer = 8;
		var carrier = deck.gameObject.AddComponent<Rigidbody>();
		carrier.useGravity = false;
		// The deck moves 1 m/s along x, and the player's x is expected to move with it.
		carrier.velocity = new Vector3(1, 0, 0);
		var player = Place("Player");
		player.transform.position = new Vector3(0, 1.8f, 0);
		player.SetActive(false);
		var walker = player.AddComponent<RTFirstPersonContoller>();
		walker.platform = deck.transform;
		// 1 << 8 selects layer 8, the deck's layer.
		walker.firstPersonLayer = 1 << 8;
		walker.gravity = 10;
		walker.playerAcceleration = new Vector3(4, 0, 4);
		walker.maxVelocity = 2;
		walker.velocityDampingAbs = 1;
		player.SetActive(true);
		EngineLoop.RunSeconds(1);
		// After 1 s the player stands at 1.8 above the deck's top at 0.
		Assert.Equal(1.8f, player.transform.position.y, 1);
		Assert.Equal(deck.transform.position.x, player.transform.position.x, 1);

		Input.PressKey(KeyCode.W);
		// Three seconds forward with acceleration 4 and a maximum of 2 bring the player 3 to 6 m
		// along z.
		EngineLoop.RunSeconds(3);
		var p = player.transform.position;
		Assert.Equal(deck.transform.position.x, p.x, 1);
		Assert.InRange(p.z, 3f, 6f);
		Assert.Equal(1.8f, p.y, 1);
	}

	[Fact]
	public void APlayerStandingTooLowIsLiftedToHisHeightAndWalksAtHisAcceleration()
	{
		Keys("EgoForward", KeyCode.W);
		var floor = Place<BoxCollider>("Floor");
		floor.size = new Vector3(20, 1, 40);
		floor.transform.position = new Vector3(0, -0.5f, 0);
		var player = Place("Player");
		// Starting at 1.5, the player is lifted to 1.8.
		player.transform.position = new Vector3(0, 1.5f, 0);
		player.SetActive(false);
		var walker = player.AddComponent<RTFirstPersonContoller>();
		// Mask 1 is the Default layer, where the floor lies.
		walker.firstPersonLayer = 1;
		walker.gravity = 10;
		walker.playerAcceleration = new Vector3(4, 0, 4);
		walker.maxVelocity = 2;
		player.SetActive(true);
		EngineLoop.RunSeconds(1);
		Assert.Equal(1.8f, player.transform.position.y, 2);

		Input.PressKey(KeyCode.W);
		// 0.2 s at acceleration 4 gives 0.8 m/s, under the maximum of 2.
		EngineLoop.RunSeconds(0.2f);
		Assert.Equal(0.8f, walker.velocity.z, 2);
	}

	[Fact]
	public void TheStandardFirstPersonInputWalksAndLongForwardPressesStopTheMotor()
	{
		Keys("EgoForward", KeyCode.W, "EgoRight", KeyCode.D);
		var player = Place<FPSInputController>("Player");
		// With timelimit 2, holding forward for 2.5 s in all disables the motor.
		player.gameObject.AddComponent<DeactivateFirstPersonMove>().timelimit = 2;
		var motor = player.GetComponent<CharacterMotor>();
		Input.PressKey(KeyCode.W);
		Input.PressKey(KeyCode.D);
		EngineLoop.RunSeconds(1);
		var diagonal = player.transform.position;
		// W and D together move equally along x and z; after 1 s the distance is 5.5 to 6.1.
		Assert.Equal(diagonal.x, diagonal.z, 3);
		Assert.InRange(diagonal.magnitude, 5.5f, 6.1f);
		EngineLoop.RunSeconds(1.5f);
		Assert.False(motor.enabled);

		var look = Place<MouseLook>("Look");
		// Mouse X of 1 over two frames is expected to turn the look 30 degrees; once disabled, it
		// stays at 30.
		Input.SetAxis("Mouse X", 1);
		EngineLoop.RunFrames(2);
		Assert.Equal(30f, look.transform.localEulerAngles.y, 1);
		var disable = Place<DisableLookAroundCommand>("NoLook");
		disable.mouseLook = look;
		disable.DoExecute(null);
		EngineLoop.RunFrames(2);
		Assert.Equal(30f, look.transform.localEulerAngles.y, 1);
	}

	// Job 40.
	[Fact]
	public void ObjectsKeepToTheirPlane()
	{
		var target = Place("Target");
		target.transform.position = new Vector3(3, 7, 4);
		target.transform.rotation = Quaternion.Euler(30, 45, 0);
		var plane = Place("Plane");
		plane.transform.position = new Vector3(0, 2, 0);
		// Turned -90° about x, the plane runs level through y 2, and the target at (3, 7, 4)
		// projects onto it at (3, 2, 4).
		plane.transform.rotation = Quaternion.Euler(-90, 0, 0);
		var mover = Place<PlaneMoveBehaviour>("Mover");
		mover.target = target.transform;
		mover.plane = plane.transform;
		var turner = Place<PlaneTakeRotationBehaviour>("Turner");
		turner.target = target.transform;
		// Behaviours on a crane that drive other objects: a hook and an eye on the plane.
		var hook = Place("Hook");
		var eye = Place("Eye");
		eye.transform.position = new Vector3(0, 2, 0);
		var crane = Inactive<PlaneMoveBehaviour>("Crane");
		crane.controlledObject = hook;
		crane.target = target.transform;
		crane.plane = plane.transform;
		var looker = crane.gameObject.AddComponent<PlaneLookAtBehaviour>();
		looker.controlledObject = eye;
		looker.target = target.transform;
		looker.plane = plane.transform;
		crane.gameObject.SetActive(true);
		EngineLoop.RunFrame();
		Near(new Vector3(3, 2, 4), mover.transform.position);
		// The turner takes the target's 45° yaw but not its 30° pitch, so its forward has no y.
		Assert.Equal(45f, turner.transform.eulerAngles.y, 1);
		Assert.Equal(0f, turner.transform.forward.y, 3);
		Near(new Vector3(3, 2, 4), hook.transform.position);
		// From the eye at (0, 2, 0) to (3, 2, 4) is 5 long, so forward is (0.6, 0, 0.8).
		Near(new Vector3(0.6f, 0, 0.8f), eye.transform.forward);
	}

	// Job 48.
	[Fact]
	public void SplashesGrowWithTheSpeedOfTheBowAtTheWaterline()
	{
		Water();
		var bow = Place("Bow");
		var splash = Place<ParticleSystem>("Splash", bow);
		splash.emissionRate = 100;
		splash.startSpeed = 4;
		bow.SetActive(false);
		var controller = bow.AddComponent<SplashParticleController>();
		controller.controlledParticleEmitters = new ParticleEmitter[0];
		controller.controlledParticleSystems = new[] { splash };
		controller.effectVelocityRange = new Range(0, 10);
		controller.projectForwardToPlane = false;
		bow.SetActive(true);
		// Fifty frames of 0.1 m steps; the speed is expected halfway in the 0..10 range, giving
		// half the emission, 50 of 100, and half the start speed, 2 of 4.
		for (int i = 0; i < 50; i++)
		{
			bow.transform.position += new Vector3(0, 0, 0.1f);
			EngineLoop.RunFrame();
		}
		Assert.Equal(50f, splash.emissionRate, 0);
		Assert.Equal(2f, splash.startSpeed, 1);

		var recolour = Place<SplashParticleControllerColorCommand>("Recolour");
		recolour.controller = controller;
		recolour.color = new Color(1, 0, 0, 1);
		recolour.DoExecute(null);
		// One metre above the water the bow stops splashing: emission 0, and the command's colour
		// has green 0.
		bow.transform.position += new Vector3(0, 1, 0);
		EngineLoop.RunSeconds(0.5f);
		Assert.Equal(0f, splash.emissionRate);
		Assert.Equal(0f, splash.startColor.g);

		var count = Place<ParticleUtil>("Counter");
		// Seven particles emitted against a threshold of 5 with biggerThen.
		count.gameObject.AddComponent<ParticleSystem>().Emit(7);
		var many = Place<ParticleCountCondition>("Many");
		many.particle = count.particleSystem;
		many.particleCount = 5;
		many.biggerThen = true;
		EngineLoop.RunFrame();
		Assert.Equal(7, count.particleCount);
		Assert.True(many.CheckFulfilled());
	}

	[Fact]
	public void AnEmissionRampReachesItsRateAndLetsTheListGoOn()
	{
		var smoke = Place<ParticleSystem>("Smoke");
		smoke.emissionRate = 10;
		var funnel = Place("Funnel");
		var ramp = Place<AdjustParticleEmissionRateCommand>("1_Ramp", funnel);
		ramp.particle = smoke;
		ramp.emissionRate = 50;
		// The rate goes from 10 to 50 over 1 s, around 30 at 0.5 s; the lock command after it runs
		// only once the ramp has ended.
		ramp.timeValue = 1;
		Place<LockCursorCommand>("2_Lock", funnel).enable = true;
		funnel.AddComponent<RTTrigger>().Execute();
		EngineLoop.RunSeconds(0.5f);
		Assert.InRange(smoke.emissionRate, 25f, 35f);
		Assert.False(Screen.lockCursor);
		EngineLoop.RunSeconds(0.6f);
		Assert.Equal(50f, smoke.emissionRate);
		Assert.True(Screen.lockCursor);
	}

	// Job 54.
	[Fact]
	public void OnItsThreadARayOverTheMeshTriangleHitsItAndOneBesideItMisses()
	{
		var floor = Place<MeshCollider>("Floor");
		// One triangle from (0, 0, 0) to (0, 0, 10) and (10, 0, 0), moved to (5, 1, 0), covers x
		// 5..15 and z 0..10 at y 1: the ray from (7, 5, 2) hits it 4 below, the one from x 20
		// passes beside it.
		floor.sharedMesh = new Mesh { vertices = new[] { Vector3.zero, new Vector3(0, 0, 10), new Vector3(10, 0, 0) }, triangles = new[] { 0, 1, 2 } };
		floor.transform.position = new Vector3(5, 1, 0);
		var rays = floor.gameObject.AddComponent<RaycastThread>();
		rays.collider = floor;
		var over = new Raycast { ray = new Ray(new Vector3(7, 5, 2), -Vector3.up), maxDistance = 10 };
		var beside = new Raycast { ray = new Ray(new Vector3(20, 5, 2), -Vector3.up), maxDistance = 10 };
		// Results come one frame late: the batch is handed to the thread at the next frame's first
		// request and read back at the one after.
		for (int frame = 0; frame < 3; frame++)
		{
			EngineLoop.RunFrame();
			rays.raycast(ref over);
			rays.raycast(ref beside);
			// The sleep gives the worker thread time to finish its batch before the next frame.
			System.Threading.Thread.Sleep(50);
		}
		Assert.True(over.hit);
		Assert.Equal(new Vector3(7, 1, 2), over.hitPoint);
		Assert.Equal(4f, over.hitDistance, 4);
		Assert.False(beside.hit);

		// Switched off and on, with the floor scaled about its corner: the new thread answers, and
		// the floor is still 4 below.
		rays.enabled = false;
		rays.enabled = true;
		// Scaled by 2 about its origin at (5, 1, 0), the floor stays at y 1 and still lies under
		// (7, 5, 2).
		floor.transform.localScale = new Vector3(2, 2, 2);
		for (int frame = 0; frame < 3; frame++)
		{
			EngineLoop.RunFrame();
			rays.raycast(ref over);
			System.Threading.Thread.Sleep(50);
		}
		Assert.Equal(new Vector3(7, 1, 2), over.hitPoint);
		Assert.Equal(4f, over.hitDistance, 4);
	}

	// Job 53.
	[Fact]
	public void TheGliderHullIsBrakedByTheWaterMoreThanByTheAir()
	{
		Water();
		Place<WaterConfig>("WaterConfig");
		var inWater = Place<Rigidbody>("InWater");
		var inAir = Place<Rigidbody>("InAir");
		foreach (var body in new[] { inWater, inAir })
		{
			body.useGravity = false;
			body.mass = 1000;
			body.velocity = new Vector3(0, 0, 5);
			var glider = body.gameObject.AddComponent<GliderPhysics>();
			glider.body = body;
			glider.useCollider = false;
			glider.areaForward = 1;
		}
		inWater.transform.position = new Vector3(0, -1, 0);
		inAir.transform.position = new Vector3(10, 1, 0);
		EngineLoop.RunFrame();
		// One frame removes 0.5 times density times v² times 0.1 times area over mass times 0.02:
		// in water 0.5 · 1025 · 25 · 0.1 / 1000 · 0.02 = 0.0256, so 5 becomes 4.9744; in air, with
		// 1.2041, only 0.00003.
		Assert.Equal(5 - 0.5f * 1025 * 25 * 0.1f / 1000 * 0.02f, inWater.velocity.z, 4);
		Assert.Equal(5 - 0.5f * 1.2041f * 25 * 0.1f / 1000 * 0.02f, inAir.velocity.z, 6);

		// A head wind of 20 makes the air flow over the hull 25 m/s.
		var wind = Place<Wind>("Wind");
		wind.power = 20;
		// Turned 180°, the wind blows against the hull's motion, so 25² = 625 takes the place of
		// 5² = 25.
		wind.transform.rotation = Quaternion.Euler(0, 180, 0);
		float before = inAir.velocity.z;
		EngineLoop.RunFrame();
		Assert.Equal(before - 0.5f * 1.2041f * 625 * 0.1f / 1000 * 0.02f, inAir.velocity.z, 5);
	}

	// Job 68.
	[Fact]
	public void ABuoyRidesTheGerstnerWavesOfTheWaterVolume()
	{
		var water = Place("Water");
		water.SetActive(false);
		var waves = water.AddComponent<Water4Util>();
		var volume = water.AddComponent<Water4FluidVolume>();
		water.SetActive(true);
		var buoy = Place<BoxCollider>("Buoy");
		buoy.size = new Vector3(3, 0.6f, 3);
		buoy.transform.position = new Vector3(3, 0, 5);
		buoy.gameObject.AddComponent<Rigidbody>().mass = 900;
		buoy.gameObject.AddComponent<BuoyancyForce>();
		// Switching the object on makes the Water4FluidVolume the static FluidVolume.water.
		Assert.Same(volume, FluidVolume.water);
		float low = float.MaxValue, high = float.MinValue, offset = 0;
		// 300 frames, the first 100 skipped for settling; the other 200 gather the lowest and
		// highest y and, as 1/200 of each, the mean height above the surface.
		for (int i = 0; i < 300; i++)
		{
			EngineLoop.RunFrame();
			if (i < 100)
				continue;
			float surface = waves.getWaterHeight(buoy.transform.position);
			Assert.Equal(surface, volume.WaveFunction(buoy.transform.position));
			low = Mathf.Min(low, buoy.transform.position.y);
			high = Mathf.Max(high, buoy.transform.position.y);
			offset += (buoy.transform.position.y - surface) / 200;
		}
		// 900 kg on 3 x 3 m float 0.1 m deep, the centre 0.2 m above the surface.
		Assert.True(high - low > 0.5f, "bobbing " + (high - low));
		Assert.InRange(offset, 0.1f, 0.3f);
	}

	[Fact]
	public void TheWaterHeightSensorMirrorsTheWaterNoiseOnTheCpu()
	{
		Place<WaterConfig>("WaterConfig").noiseOctaves = 4;
		var ocean = Place("Ocean");
		ocean.SetActive(false);
		ocean.AddComponent<Water>().noiseTexture = Place<NoiseTexture>("Noise", ocean);
		ocean.SetActive(true);
		var keel = Place("Keel");
		keel.transform.position = new Vector3(37, -1, 11);
		var draught = Place<DraughtControl>("Draught");
		draught.keel = keel;
		EngineLoop.RunFrame();

		var heights = new List<float>();
		for (int i = 0; i < 5; i++)
			heights.Add(new WaterHeightSensor().getHeight(new Vector3(i * 13, 0, i * 7)));
		Assert.All(heights, h => Assert.InRange(h, -13f, 13f));
		Assert.True(heights[0] != heights[1] && heights[1] != heights[2], string.Join(", ", heights));
		var sensor = new WaterHeightSensor();
		float atKeel = sensor.getHeight(keel.transform.position);
		// The draught is the keel's y of -1 minus the water height there.
		Assert.Equal(-1 - atKeel, draught.Value, 4);
		// The same sensor is expected to give atKeel again when asked for Vector3.zero.
		Assert.Equal(atKeel, sensor.getHeight(Vector3.zero));
		// Changing detailNoiseOctaves changes the height a new sensor reports at the keel.
		WaterConfig.Instance.detailNoiseOctaves = 3;
		Assert.NotEqual(atKeel, new WaterHeightSensor().getHeight(keel.transform.position));
	}

	[Fact]
	public void TheTextureUpdaterHandsTheWaterTexturesToAMaterial()
	{
		var water = Place("Water");
		var noise = Place<NoiseTexture>("Noise", water);
		noise.width = 8;
		noise.height = 4;
		noise.recreateTexture();
		var updater = water.AddComponent<TextureUpdater>();
		updater.textureNames = new[] { "_NoiseTex" };
		updater.textures = new RTTexture[] { noise };
		var material = new Material(Shader.Find("HeightSensor"));
		updater.setParameters(material);
		Assert.Same(noise.texture, material.GetTexture("_NoiseTex"));
		// texelSize holds 1 / width, 1 / height, width and height: 1/8 = 0.125 and 1/4 = 0.25.
		Assert.Equal(new Vector4(0.125f, 0.25f, 8, 4), material.GetVector("_NoiseTex_texelSize"));
	}

	// Job 51.
	[Fact]
	public void AZoneLowersTheBuoyancySamplesOfTheShipsThatEnterIt()
	{
		Water();
		var ship = BuildShip("Ship", new Vector3(0, 0.4f, 0));
		var tuning = ship.go.AddComponent<RTBuoycancyForce>();
		var container = Place<BuoyancyColliderContainer>("Ships");
		// The container lists the ship's RTBuoycancyForce, which the zone's condition checks
		// colliders against.
		container.forces = new List<RTBuoycancyForce> { tuning };
		var zone = Inactive<BoxCollider>("CheapZone");
		var samples = Place<SetSampleCommand>("Samples", zone.gameObject);
		samples.container = container;
		samples.sampleRate = 2;
		var onlyShips = Place<ColliderisBuoyancyCondition>("OnlyShips", samples.gameObject);
		onlyShips.container = container;
		zone.gameObject.AddComponent<CollisionTrigger>();
		zone.gameObject.SetActive(true);
		var parking = Place<SetSampleCommand>("Parking");
		parking.container = container;
		parking.sampleRate = 0;
		EngineLoop.RunFrame();

		// A crate entering changes nothing, and samples stay at 4; the ship entering drops them to
		// 2 by 2.
		zone.SendMessage("OnTriggerEnter", Place<BoxCollider>("Crate"));
		Assert.Equal(4, ship.buoyancy.SamplesX);
		zone.SendMessage("OnTriggerEnter", ship.go.collider);
		Assert.Equal(2, ship.buoyancy.SamplesX);
		Assert.Equal(2, ship.buoyancy.SamplesZ);
		EngineLoop.RunSeconds(5);
		// With fewer samples the keel still floats between -0.7 and -0.5.
		Assert.InRange(ship.keel.transform.position.y, -0.7f, -0.5f);

		var context = new Context();
		context["CollidingObject"] = ship.go;
		// CollidingObject names the ship; sample rate 0 makes its body kinematic, and rate 8 with
		// ignoreMaximum makes it dynamic again with 8 samples.
		parking.DoExecute(context);
		Assert.True(ship.body.isKinematic);
		var detail = Place<SetSampleCommand>("Detail");
		detail.container = container;
		detail.sampleRate = 8;
		detail.ignoreMaximum = true;
		detail.DoExecute(context);
		Assert.False(ship.body.isKinematic);
		Assert.Equal(8, ship.buoyancy.SamplesX);

		var hull = Place<BoxCollider>("Hull", ship.go);
		var swap = Place<ChangeBouyancyColliderCommand>("Swap");
		swap.buoyancy = ship.buoyancy;
		swap.col = hull;
		// The swap hands the new hull collider to the ship's tuning component.
		swap.DoExecute(null);
		Assert.Same(hull, tuning.GetCollider());
	}

	// Job 49.
	[Fact]
	public void RigidbodyTuningSetsTheBodyAndTheSaverCatchesABlowUp()
	{
		var ship = Place<BoxCollider>("Ship");
		ship.size = new Vector3(2, 2, 2);
		var body = ship.gameObject.AddComponent<Rigidbody>();
		body.useGravity = false;
		var centre = Place("Centre", ship.gameObject);
		centre.transform.localPosition = new Vector3(0, -0.5f, 0);
		var tuning = ship.gameObject.AddComponent<RTRigidbody>();
		tuning.inertiaTensorFactor = new Vector3(2, 1, 1);
		tuning.centerOfMassObj = centre;
		tuning.additionalTorque = new Vector3(0, 1, 0);
		var saver = ship.gameObject.AddComponent<PhysicsSaver>();
		saver.maxVelocity = 100;
		saver.respawnOnPhysicsCrash = true;
		saver.respawnCommand = Place<EventLog>("Respawn");
		// A 2 m cube of Unity's default mass 1 has inertia (4 + 4) / 12 = 0.667 per axis, and the
		// factor (2, 1, 1) doubles x to 1.333; the centre of mass takes Centre's local -0.5 and
		// the extra torque spins the body about y.
		EngineLoop.RunFrames(3);
		Assert.Equal(2 * 8f / 12, body.inertiaTensor.x, 3);
		Assert.Equal(8f / 12, body.inertiaTensor.y, 3);
		Assert.Equal(new Vector3(0, -0.5f, 0), body.centerOfMass);
		Assert.True(body.angularVelocity.y > 0);

		// 500 is over the maximum of 100: the velocity is zeroed and the respawn command runs
		// once.
		body.velocity = new Vector3(500, 0, 0);
		EngineLoop.RunFrame();
		Assert.Equal(Vector3.zero, body.velocity);
		Assert.Single(saver.respawnCommand.getRef<EventLog>().events);
	}

	// Job 50.
	[Fact]
	public void TheWorldMovesBackWhenTheShipDriftsTooFar()
	{
		var ship = Place("Ship");
		var deck = Place("Deck", ship);
		deck.transform.localPosition = new Vector3(0, 1, 0);
		var buoy = Place("Buoy");
		buoy.transform.position = new Vector3(1000, 0, 0);
		var relocator = Place<WorldRelocator>("Relocator");
		relocator.centerObj = ship.transform;
		relocator.maxDistanceToWorldNull = 1024;
		// Each axis past 1024 moves back by 1024: x 1100 becomes 76 and z -2000 becomes -976. The
		// deck moves with its ship, the buoy by the same (-1024, 0, 1024) to (-24, 0, 1024), and
		// absoluteWorldOffset records that shift.
		ship.transform.position = new Vector3(1100, 0, -2000);
		EngineLoop.RunFrame();
		Assert.Equal(new Vector3(76, 0, -976), ship.transform.position);
		Assert.Equal(new Vector3(76, 1, -976), deck.transform.position);
		Assert.Equal(new Vector3(-24, 0, 1024), buoy.transform.position);
		Assert.Equal(new Vector3(-1024, 0, 1024), relocator.absoluteWorldOffset);
	}

	// Jobs 39 and 41, as ship scenes use them.
	[Fact]
	public void AMarkerFollowsTheShipAndACommandPutsThePlayerOnBoard()
	{
		var ship = Place("Ship");
		var marker = Place<TakePositionBehaviour>("Marker");
		marker.target = ship.transform;
		var player = Place("Player");
		var board = Place<ParentGameObjectCommand>("Board");
		board.obj = player;
		board.parent = ship;
		// The player is parented while both are at the origin, so it is at (5, 0, 7) once the ship
		// moves; the marker copies the ship's position after one frame.
		board.DoExecute(null);
		ship.transform.position = new Vector3(5, 0, 7);
		EngineLoop.RunFrame();
		Assert.Equal(ship.transform.position, marker.transform.position);
		Assert.Same(ship.transform, player.transform.parent);
		Assert.Equal(new Vector3(5, 0, 7), player.transform.position);
	}
}
