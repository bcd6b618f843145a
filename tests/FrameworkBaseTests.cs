/*
 * Tests of the component framework: the order in which RTComponent steps run, delayed disabling,
 * references, conditions, platform and screen checks, object paths, the tuning editor and the
 * demo's quit rules. Recorder is the probe: it writes each Init, Enable and Act into a static
 * list, can depend on another object, and refuses to be disabled while busy. Because that list is
 * static and shared, the test class's constructor clears it before each test, and tests clear it
 * again before the part they check.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class Recorder : RTComponent
{
	/// <summary>
	/// One list for all Recorders, so its contents show the order in which steps ran across
	/// objects, e.g. "Init Hidden" before "Init User".
	/// </summary>
	public static List<string> steps = new List<string>();
	public GameObject dependency;
	public bool busy;

	protected override void Init()
	{
		// The dependency is read in Init, so it must be set before Init runs.
		if (dependency)
			DependsOn(dependency);
		steps.Add("Init " + name);
	}

	protected override void Enable()
	{
		steps.Add("Enable " + name);
	}

	protected override void Act()
	{
		steps.Add("Act " + name);
	}

	protected override bool DisableAllowed()
	{
		// While busy, this component refuses to be disabled; the ShouldDisable test relies on
		// this.
		return !busy;
	}
}

public class FrameworkBaseTests : SceneTest
{
	public FrameworkBaseTests()
	{
		Recorder.steps.Clear();
	}

	[Fact]
	public void ComponentsRunTheStepsOfWhatTheyDependOnFirstAndOncePerFrame()
	{
		var hidden = Place("Hidden");
		hidden.active = false;
		hidden.AddComponent<Recorder>();
		var user = Place("User");
		// User stays inactive while its Recorder is added and given its dependency, so Init, which
		// reads dependency, runs only at SetActive(true).
		user.SetActive(false);
		user.AddComponent<Recorder>().dependency = hidden;
		user.SetActive(true);
		// Hidden is inactive yet gets Init because User depends on it, and it never gets Enable.
		// Adding Recorders to inactive objects logged nothing by itself.
		Assert.Equal(new[] { "Init Hidden", "Init User", "Enable User" }, Recorder.steps);

		Recorder.steps.Clear();
		var parent = Place("Parent");
		var child = Place<Recorder>("Child", parent);
		// The child depends on its parent's transform, and the parent's Recorder is added after
		// it.
		child.dependsOnParentTransform = true;
		parent.AddComponent<Recorder>();
		// Clearing again drops the Init and Enable entries of Parent and Child, so only Act
		// entries remain.
		Recorder.steps.Clear();
		EngineLoop.RunFrame();
		// Each active Recorder acts once in the frame. Parent acts before Child although it was
		// added later, and Hidden, being inactive, does not act.
		Assert.Equal(new[] { "Act User", "Act Parent", "Act Child" }, Recorder.steps);
	}

	[Fact]
	public void ShouldDisableWaitsUntilTheHierarchyAllowsIt()
	{
		var root = Place<Recorder>("Root");
		var busyChild = Place<Recorder>("Busy", root.gameObject);
		busyChild.busy = true;
		var lamp = Place("Lamp", root.gameObject);
		EngineLoop.RunFrame();

		root.ShouldDisable();
		EngineLoop.RunFrame();
		// The busy child refuses, so after a frame the root is still active.
		Assert.True(root.gameObject.active);

		busyChild.busy = false;
		EngineLoop.RunFrames(2);
		Assert.False(root.gameObject.active);
		Assert.False(busyChild.gameObject.active);
		// Two frames after the child stops being busy, the whole hierarchy is off. The lamp's own
		// activeSelf is false, so children are switched off themselves, not just hidden by the
		// root.
		Assert.False(lamp.activeSelf);
	}

	[Fact]
	public void RefsResolveToTheReferencedObjectsComponent()
	{
		var target = Place<Recorder>("Target");
		var stand = Place<Recorder>("Stand");
		var reference = stand.gameObject.AddComponent<FixedGameObjectRef>();
		reference.obj = Place("Holder", target.gameObject);
		// The reference names Holder, and goUpParents 1 moves one parent up to Target, so asking
		// from a Recorder gives Target's Recorder.
		reference.goUpParents = 1;

		Assert.Same(target, Ref.get(stand));
		Assert.Same(target, stand.getRef<Recorder>());
		Assert.Same(target.gameObject, Ref.getObj(stand.gameObject));
		Assert.Same(target, Ref.get(stand));
		Assert.Null(Ref.get<Recorder>((Component)null));
		// An object without a reference component refers to itself.
		Assert.Same(target, target.Ref());
	}

	[Fact]
	public void ChildConditionsMustAllHold()
	{
		var command = Place("Command");
		var yes = Place<ConstantCondition>("Yes", command);
		yes.constantValue = true;
		// With a single true child condition, the command's conditions hold.
		Assert.True(Condition.CheckConditionsFulfilled(command));

		var active = Place<GameObjectActiveCondition>("Active", command);
		active.valueToCheck = true;
		active.gameobject = Place("Door");
		Assert.True(Condition.CheckConditionsFulfilled(command));
		active.gameobject.active = false;
		// Every child must hold: once the door is inactive, that one failing child makes the whole
		// check fail.
		Assert.False(Condition.CheckConditionsFulfilled(command));

		// A plain Condition negates its children: it holds when one of them fails.
		var not = Place<Condition>("Not");
		Place<ConstantCondition>("No", not.gameObject).constantValue = false;
		Assert.True(not.CheckFulfilled());

		var byContext = Place<ContextObjectCondition>("ByContext");
		byContext.varName = "Trigger";
		byContext.acceptedObjects = new List<GameObject> { command };
		var context = new Context();
		// Without a "Trigger" entry in the context the check fails; with that entry set to an
		// accepted object, it holds.
		Assert.False(byContext.CheckFulfilled(context));
		context["Trigger"] = command;
		Assert.True(byContext.CheckFulfilled(context));

		var fast = Place<RigidbodyVelocityCondition>("Fast");
		fast.rigidbodybody = Place<Rigidbody>("Ball");
		fast.valueToCheck = 1;
		fast.biggerThen = true;
		Assert.False(fast.CheckFulfilled());
		fast.rigidbodybody.velocity = new Vector3(0, 0, 2);
		// A speed of 2 along z is bigger than 1, while at rest the check fails.
		Assert.True(fast.CheckFulfilled());
	}

	[Fact]
	public void PlatformScreenAndOrientationAreFollowed()
	{
		var platform = Place<PlatformCondition>("Platform");
		platform.platforms = new[] { PlatformCondition.Platform.Android };
		// Application.platform is set directly to switch between a listed and an unlisted
		// platform.
		Application.platform = RuntimePlatform.Android;
		Assert.True(platform.CheckFulfilled());
		Application.platform = RuntimePlatform.WindowsPlayer;
		Assert.False(platform.CheckFulfilled());

		var cam = Place<Camera>("Camera");
		var size = Place<ScreenSizeCondition>("Small");
		size.cam = cam;
		size.checkX = true;
		size.bigger = true;
		size.screensize = new Vector2(1024, 768);
		Screen.SetResolution(800, 600, true);
		Assert.True(size.CheckFulfilled());
		Screen.SetResolution(1280, 720, true);
		Assert.False(size.CheckFulfilled());

		Place<DeviceOrientationHandler>("Orientation");
		Input.deviceOrientation = DeviceOrientation.LandscapeRight;
		EngineLoop.RunFrame();
		// After a frame, the handler has turned the screen to the device's orientation.
		Assert.Equal(ScreenOrientation.LandscapeRight, Screen.orientation);
	}

	[Fact]
	public void PathsFindObjectsAndComponentsAcrossTheHierarchy()
	{
		var level = Place("Level");
		var ship = Place<Rigidbody>("Ship", level);
		var container = Place<DynamicReferencesContainer>("Harbour");
		container.name = "Harbour";
		var pier = Place<Recorder>("Pier", container.gameObject);
		EngineLoop.RunFrame();

		// A path starts with "/" for a scene root, names each object down the hierarchy, and ends
		// with ":" and the component type; without that ending it names the GameObject.
		Assert.Equal("/Level/Ship:Rigidbody", DynamicReferencesContainer.GetObjectPath(ship));
		Assert.Same(ship, DynamicReferencesContainer.GetObjectFromPath("/Level/Ship:Rigidbody"));
		Assert.Same(ship.gameObject, DynamicReferencesContainer.GetObjectFromPath("/Level/Ship"));
		// Below a DynamicReferencesContainer, the path starts from the container's name in
		// brackets instead of from the root.
		Assert.Equal("[Harbour]/Pier:Recorder", DynamicReferencesContainer.GetObjectPath(pier));
		Assert.Same(pier, DynamicReferencesContainer.GetObjectFromPath("[Harbour]/Pier:Recorder"));
		Assert.Null(DynamicReferencesContainer.GetObjectFromPath("/Level/Boat:Rigidbody"));
		// Unknown names and a path in the wrong order both give null.
		Assert.Null(DynamicReferencesContainer.GetObjectFromPath("/Boat/Level"));
	}

	[Fact]
	public void ReferencesToASecondComponentAndToAnotherContainerAreRelinked()
	{
		var harbour = Place<DynamicReferencesContainer>("Harbour");
		var fleet = Place<DynamicReferencesContainer>("Fleet");
		var ship = Place("Ship");
		ship.AddComponent<Light>();
		var lantern = ship.AddComponent<Light>();
		var lamp = Place<graph.ActivateComponentCommand>("Lamp", harbour.gameObject);
		// This is the second of two Lights on Ship, and the relink must come back to this one, not
		// the first.
		lamp.comp = lantern;
		var gate = Place<graph.ActivateComponentCommand>("Gate", harbour.gameObject);
		// The reference points to another container, not to something inside Harbour.
		gate.comp = fleet;
		harbour.updateContainedReferences();
		lamp.comp = gate.comp = null;
		// References recorded by updateContainedReferences are written back after being cleared.
		harbour.updateReferences();
		Assert.Same(lantern, lamp.comp);
		Assert.Same(fleet, gate.comp);
	}

	// Job 15.
	[Fact]
	public void TheEditorListsTheFloatsOfItsHierarchyAndReachesOneByItsPath()
	{
		var editor = Place<RTCoolEditor>("Tuning");
		Place<WaterConfig>("Ocean", editor.gameObject).distortParams = new WaterConfig.DistortParams();
		var scores = Place<FloatListGameFlag>("Scores", editor.gameObject);
		scores.floatList = new List<float> { 1, 2 };
		// Float fields are collected by path, including ones nested in a field's object, as with
		// distortParams.bumpWaves.
		editor.configureNewFields();
		Assert.Contains("/Ocean:WaterConfig.amplitude", editor.configOrder);
		Assert.Contains("/Ocean:WaterConfig.distortParams.bumpWaves", editor.configOrder);
		// A list of floats is not listed, but it is still reached by index with "#".
		Assert.DoesNotContain("/Scores:FloatListGameFlag.floatList", editor.configOrder);
		Assert.Equal(editor.configOrder.Count, editor.configList.Count);

		// 1.44 is whatever the fresh DistortParams holds; nothing here sets it.
		Assert.Equal(1.44f, editor.getFieldValue("/Ocean:WaterConfig.distortParams.bumpWaves"));
		editor.setFieldValue("/Scores:FloatListGameFlag.floatList#1", 5f);
		// Index 1 replaces the second element, so 2 becomes 5.
		Assert.Equal(new List<float> { 1, 5 }, scores.floatList);
		Assert.Equal(5f, editor.getFieldValue("/Scores:FloatListGameFlag.floatList#1"));

		// A path through a missing child reaches nothing, not a root object of the same name.
		var stray = Place<WaterConfig>("Ocean");
		editor.setFieldValue("/Gone/Ocean:WaterConfig.amplitude", 3f);
		Assert.Equal(10f, stray.amplitude);

		// The path of a component, also on the editor's own object or second of its type, leads back to it.
		var own = editor.gameObject.AddComponent<Light>();
		Assert.Same(own, RTCoolEditor.GetObjectFromPath(editor.GetObjectPath(own), editor.transform));
		scores.gameObject.AddComponent<Light>();
		var second = scores.gameObject.AddComponent<Light>();
		Assert.Same(second, RTCoolEditor.GetObjectFromPath(editor.GetObjectPath(second), editor.transform));

		// A copy made from the saved fields keeps the configuration.
		var copy = ((GameObject)UnityEngine.Object.Instantiate(editor.gameObject)).GetComponent<RTCoolEditor>();
		// The copy's config has one entry for each configured path.
		Assert.Equal(editor.configOrder.Count, copy.config.Count);
	}

	[Theory]
	[InlineData("2020-01-01", true)]
	[InlineData("", false)]
	[InlineData("01.01.2020", false)]
	public void TheDemoQuitsAfterItsDate(string date, bool quits)
	{
		// A past date in year-month-day form requests a quit; an empty value or a day.month.year
		// form does not.
		Place<DemoVersion>("Demo").workingTillDate = date;
		// Two frames pass before the quit request is read.
		EngineLoop.RunFrames(2);
		Assert.Equal(quits, EngineLoop.QuitRequested);
	}

	[Fact]
	public void TheDemoQuitsWhenTheClockWasPutBack()
	{
		// LastRun is stored as a file time three days after today, so the current date looks like
		// a clock that was put back.
		PlayerPrefs.SetString("_DemoVersion.LastRun", DateTime.Today.AddDays(3).ToFileTimeUtc().ToString());
		Place<DemoVersion>("Demo").detectDatePutback = true;
		EngineLoop.RunFrame();
		Assert.True(EngineLoop.QuitRequested);
	}
}
