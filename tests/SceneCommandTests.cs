/*
 * Places commands or behaviours into an empty scene, runs them through an RTTrigger or a few
 * frames of EngineLoop, and asserts where objects, materials, sounds and physics bodies end up.
 * Run builds the trigger with its command, lets the test set the command's fields before the
 * trigger executes, and returns the command so later assertions can read its finished or executing
 * state. Time advances only through EngineLoop.RunFrame, RunFrames and RunSeconds, so assertions
 * before and after those calls check both a command's immediate effect and its effect over time.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// Commands and behaviours that act on the scene's objects: tweens, transforms, spawning,
/// activation, materials, audio and physics safety.
/// </summary>
public class SceneCommandTests : SceneTest
{
	/// <summary>
	/// Each call makes a new "Trigger" object whose child holds the command, named "1_" plus the
	/// type name. setup runs before Execute, and Execute is called here, so whatever a command does
	/// at once is visible when Run returns.
	/// </summary>
	static T Run<T>(System.Action<T> setup) where T : Command
	{
		var trigger = Place("Trigger");
		var command = Place<T>("1_" + typeof(T).Name, trigger);
		setup(command);
		trigger.AddComponent<RTTrigger>().Execute();
		return command;
	}

	[Fact]
	public void AHierarchyIsTweenedTowardsAPrefab()
	{
		var door = Place("Door");
		var wing = Place("Wing", door);
		var open = Place("OpenDoor");
		Place("Wing", open).transform.position = new Vector3(0, 4, 0);
		// The door's Wing starts at y 0 and is tweened over 1 s towards the Wing under OpenDoor at
		// y 4.
		var tween = Run<PrefabTween>(t => { t.controlledHierarchyRoot = door.transform; t.targetPrefab = open.transform; t.duration = 1; });
		EngineLoop.RunSeconds(0.5f);
		// Half a second into the one-second tween, y is expected between 1.5 and 2.5, around half
		// of 4.
		Assert.InRange(wing.transform.position.y, 1.5f, 2.5f);
		EngineLoop.RunSeconds(0.6f);
		Assert.Equal(4, wing.transform.position.y, 3);
		Assert.True(tween.finished);

		// tween(1, true) runs it back over 1 s, returning Wing to y 0.
		tween.tween(1, true);
		EngineLoop.RunSeconds(1.1f);
		Assert.Equal(0, wing.transform.position.y, 3);
	}

	[Fact]
	public void BehavioursFollowAndFaceTheirTargets()
	{
		var boat = Place("Boat");
		var camera = Place<LookAtBehaviour>("Camera");
		camera.target = boat.transform;
		// Camera at (0, 0, -10) and boat at (10, 0, -10): the direction is +x, so forward must be
		// within 0.1° of Vector3.right, and ratio 0.5 puts Mid halfway, at (5, 0, -10).
		camera.transform.position = new Vector3(0, 0, -10);
		var between = Place<BetweenBehaviour>("Mid");
		between.target1 = camera.transform;
		between.target2 = boat.transform;
		between.ratio = 0.5f;
		boat.transform.position = new Vector3(10, 0, -10);
		EngineLoop.RunFrame();
		Assert.True(Vector3.Angle(camera.transform.forward, Vector3.right) < 0.1f);
		Assert.Equal(new Vector3(5, 0, -10), between.transform.position);
	}

	[Fact]
	public void TransformCommandsCopyAndReparent()
	{
		var mark = Place("Mark");
		mark.transform.position = new Vector3(3, 2, 1);
		var crate = Place("Crate");
		Run<TakeTransformCommand>(c => { c.controlledObject = crate.transform; c.target = mark.transform; });
		Assert.Equal(mark.transform.position, crate.transform.position);
		var deck = Place("Deck");
		Run<ParentGameObjectCommand>(c => { c.obj = crate; c.parent = deck; });
		Assert.Same(deck.transform, crate.transform.parent);
	}

	[Fact]
	public void ObjectsAreSpawnedRespawnedAndDestroyed()
	{
		var prefab = Place("Barrel");
		// Unity names an instantiated copy with the suffix "(Clone)", which the Find relies on.
		Run<InstantiateCommand>(c => c.instantiateObject = prefab);
		Assert.NotNull(GameObject.Find("Barrel(Clone)"));

		var spawn = Place<RTSpawnPoint>("Spawn");
		spawn.transform.position = new Vector3(0, 0, 20);
		var ship = Place<Rigidbody>("Ship");
		ship.transform.position = new Vector3(0, 0, 18);
		// The ship at z 18 is expected at the spawn point's z 20 within one second.
		Run<RePositionCommand>(c => c.objectToRespawn = ship.gameObject);
		EngineLoop.RunSeconds(1);
		Assert.Equal(20, ship.transform.position.z, 3);

		Run<DestroyObjectCommand>(c => c.objectToDestroy = prefab);
		// The smoke destroys itself after 0.5 s and is checked after a full second.
		Place<DestroyAfterTime>("Smoke").time = 0.5f;
		EngineLoop.RunSeconds(1);
		// Unity's == treats a destroyed object as null, while Assert.Null would see the reference
		// that still exists.
		Assert.True(prefab == null);
		Assert.Null(GameObject.Find("Smoke"));
	}

	[Fact]
	public void ObjectsAndTagsAreSwitchedByCommand()
	{
		var lamp = Place("Lamp");
		// EnableGameObjectCommand needs a frame before the lamp is off, while the immediate
		// command below acts within Execute.
		Run<EnableGameObjectCommand>(c => { c.objectToEnable = lamp; c.enable = false; });
		EngineLoop.RunFrame();
		Assert.False(lamp.activeSelf);
		Run<ImmediateEnableGameObjectCommand>(c => c.obj = lamp);
		Assert.True(lamp.activeSelf);
		Run<SetTagCommand>(c => { c.gamebj = lamp; c.tag = "Player"; });
		Assert.Equal("Player", lamp.tag);
	}

	[Fact]
	public void AHierarchySwitchedOnAgainKeepsAChildThatWasBusyWhenItWentOff()
	{
		var room = Place("Room");
		var guard = Place("Guard", room);
		// The guard's trigger runs a command that waits three frames, so the guard is busy when
		// its room goes off.
		Place<graph.WaitFrameCommand>("1_Wait", guard).waitFrame = 3;
		guard.AddComponent<RTTrigger>().Execute();
		Run<EnableGameObjectCommand>(c => { c.objectToEnable = room; c.enable = false; });
		EngineLoop.RunFrame();
		Assert.False(guard.activeInHierarchy);
		Run<EnableGameObjectCommand>(c => c.objectToEnable = room);
		// Five frames, more than the three-frame wait, before the guard is checked active again.
		EngineLoop.RunFrames(5);
		Assert.True(guard.activeInHierarchy);

		// The immediate command does the same with its children, and without them leaves them be.
		guard.GetComponent<RTTrigger>().Execute();
		Run<EnableGameObjectCommand>(c => { c.objectToEnable = room; c.enable = false; });
		EngineLoop.RunFrame();
		// With childsAlso set, the immediate command switches the room on together with its busy
		// child.
		Run<ImmediateEnableGameObjectCommand>(c => { c.obj = room; c.childsAlso = true; });
		EngineLoop.RunFrames(5);
		Assert.True(guard.activeInHierarchy);
		// The room gets its own RTTrigger before this last off and on, and the check follows the
		// on with no frame between.
		room.AddComponent<RTTrigger>();
		Run<ImmediateEnableGameObjectCommand>(c => { c.obj = room; c.enable = false; });
		EngineLoop.RunFrame();
		Run<ImmediateEnableGameObjectCommand>(c => c.obj = room);
		Assert.True(guard.activeInHierarchy);
	}

	[Fact]
	public void MaterialsAndLightsAreChanged()
	{
		var hull = Place<MeshRenderer>("Hull");
		var red = new Material(Shader.Find("Diffuse"));
		Run<ChangeMaterialCommand>(c => { c.rendererWithMaterials = hull; c.newMaterials = new[] { red }; });
		// sharedMaterials is read, so the renderer's own material array is expected to hold red.
		Assert.Same(red, hull.sharedMaterials[0]);
		var light = Place<Light>("Lantern");
		Run<SetIntensityCommand>(c => { c.light = light; c.value = 0.25f; });
		// Two seconds for the intensity to reach 0.25, compared to three decimals.
		EngineLoop.RunSeconds(2);
		Assert.Equal(0.25f, light.intensity, 3);
	}

	[Fact]
	public void ACancelledFadeGivesTheShadersBackAndKeepsEachColourWithTheTargetAlpha()
	{
		var hull = Place<MeshRenderer>("Hull");
		hull.sharedMaterials = new[] { new Material(Shader.Find("Diffuse")) { color = Color.red } };
		// Alpha only, towards full transparency over 2 s; at 0.5 s the material is expected on the
		// Transparent/Diffuse shader.
		var fade = Run<graph.ChangeMeshColorCommand>(c => { c.gameObj = hull.gameObject; c.sourceColor = Color.white; c.targetColor = new Color(0, 0, 0, 0); c.timeToChange = 2; c.alphaOnly = true; });
		EngineLoop.RunSeconds(0.5f);
		Assert.Equal("Transparent/Diffuse", hull.sharedMaterial.shader.name);
		// Cancelling restores Diffuse; the red rgb stays and the target's alpha 0 is applied,
		// giving (1, 0, 0, 0).
		Run<graph.CancelCommandsCommand>(c => c.commands = new System.Collections.Generic.List<Command> { fade });
		EngineLoop.RunFrame();
		Assert.Equal("Diffuse", hull.sharedMaterial.shader.name);
		Assert.Equal(new Color(1, 0, 0, 0), hull.sharedMaterial.color);
	}

	[Fact]
	public void AudioPlaysAndACommandWaitsForItsEnd()
	{
		var horn = Place<AudioSource>("Horn");
		// A one-second clip: at 0.5 s the source plays and the command still waits; at 1.1 s it
		// has finished.
		horn.clip = new AudioClip { length = 1 };
		var control = horn.gameObject.AddComponent<AudioSourceControl>();
		var play = Run<graph.ControlAudioCommand>(c => { c.audioObject = control; c.waitForFinish = true; });
		EngineLoop.RunSeconds(0.5f);
		Assert.True(horn.isPlaying);
		Assert.True(play.executing);
		EngineLoop.RunSeconds(0.6f);
		Assert.False(play.executing);
	}

	[Fact]
	public void AFadeEndsWithItsSoundAndAStopNeedsNoControl()
	{
		var horn = Place<AudioSource>("Horn");
		horn.clip = new AudioClip { length = 1 };
		var control = horn.gameObject.AddComponent<AudioSourceControl>();
		// Fading out a source that isn't playing ends the waiting command within one frame.
		var fadeOut = Run<graph.ControlAudioCommand>(c => { c.audioObject = control; c.controlMode = graph.ControlAudioCommand.ControlMode.FadeOut; c.waitForFinish = true; });
		EngineLoop.RunFrame();
		Assert.False(fadeOut.executing);
		// Fade in with wait: after 1.2 s, past the one-second clip, the sound has stopped and the
		// command has finished.
		var fadeIn = Run<graph.ControlAudioCommand>(c => { c.audioObject = control; c.controlMode = graph.ControlAudioCommand.ControlMode.FadeIn; c.waitForFinish = true; });
		EngineLoop.RunSeconds(1.2f);
		Assert.False(horn.isPlaying);
		Assert.False(fadeIn.executing);

		// No audioObject is given; the AudioSource is put on the command's own object, which
		// bell.audio returns, and StopAudio stops it and ends the command at once.
		var bell = Run<graph.ControlAudioCommand>(c => { c.gameObject.AddComponent<AudioSource>().clip = new AudioClip { length = 1 }; c.waitForFinish = true; });
		Assert.True(bell.audio.isPlaying);
		bell.StopAudio();
		Assert.False(bell.audio.isPlaying);
		Assert.False(bell.executing);
	}

	[Fact]
	public void AMusicRequestThatWaitsIsDoneOnceMade()
	{
		var music = Place<MusicManager>("Music");
		music.tracks.Add(new MusicManager.MusicTrack { key = "Harbour", clip = new AudioClip { length = 60 } });
		// The command waits, yet with a 60 s track it is done one frame after the music starts.
		var play = Run<graph.ControlMusicCommand>(c => { c.musicManager = music; c.key = "Harbour"; c.waitForFinish = true; });
		EngineLoop.RunFrame();
		Assert.True(music.audio.isPlaying);
		Assert.False(play.executing);
	}

	[Fact]
	public void PhysicsSafetyCapsRunawayBodiesAndTheWorldIsRecentred()
	{
		var crate = Place<Rigidbody>("Crate");
		crate.useGravity = false;
		var saver = crate.gameObject.AddComponent<PhysicsSaver>();
		saver.maxVelocity = 50;
		// 500 is above the maximum of 50, and the saver is expected to zero the velocity, not cap
		// it at 50.
		crate.velocity = new Vector3(0, 0, 500);
		EngineLoop.RunFrame();
		Assert.Equal(Vector3.zero, crate.velocity);

		var ship = Place("Ship");
		var relocator = Place<WorldRelocator>("Relocator");
		relocator.centerObj = ship.transform;
		relocator.maxDistanceToWorldNull = 100;
		// 130 along x exceeds the limit of 100, and the ship is moved back by 100 to x 30.
		ship.transform.position = new Vector3(130, 0, 0);
		EngineLoop.RunFrame();
		Assert.Equal(new Vector3(30, 0, 0), ship.transform.position);
	}
}
