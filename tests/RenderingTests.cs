/*
 * Builds small scenes with SceneTest's Place helpers and drives them with EngineLoop, which
 * advances the simulation by frames or seconds. The tests then check material properties, shader
 * globals and keywords, render textures, transforms and console output. The Trigger helper hangs
 * commands under an RTTrigger and runs them through Execute, and the tests read the commands'
 * finished, successful and executing flags after the loop has advanced. Many setups keep a
 * GameObject inactive while its components are added and configured, and activate it only at the
 * end, so activation sees the finished setup. Console output is captured by swapping
 * System.Console.Out around an action.
 */
using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using uSequencer;
using Xunit;

/// <summary>
/// Cutscenes, water rendering, textures, weather, image effects, application actions, messages and
/// the developer probes.
/// </summary>
public class RenderingTests : SceneTest
{
	/// <summary>
	/// A trigger object with the commands as children (ordered by name), as a designer builds it.
	/// </summary>
	static RTTrigger Trigger(params Command[] commands)
	{
		// The commands become children of the placed trigger object before the RTTrigger component
		// is added, so the trigger already has its command children when the component arrives.
		var trigger = Place("Trigger");
		foreach (var command in commands)
			command.transform.parent = trigger.transform;
		return trigger.AddComponent<RTTrigger>();
	}

	/// <summary>
	/// Returns everything written to System.Console.Out while run executes. The finally block puts
	/// the old writer back, so an exception or failed assertion inside run does not leave later
	/// output going into this StringWriter.
	/// </summary>
	static string Console(Action run)
	{
		var old = System.Console.Out;
		var text = new StringWriter();
		System.Console.SetOut(text);
		try
		{
			run();
		}
		finally
		{
			System.Console.SetOut(old);
		}
		return text.ToString();
	}

	static void Near(Vector3 expected, Vector3 actual)
	{
		// Vectors count as equal within a distance of 1e-4. This allows for float rounding in
		// positions computed through rotations or per-frame steps.
		Assert.True(Vector3.Distance(expected, actual) < 1e-4f, expected + " expected, " + actual + " found");
	}

	static Camera MainCamera(Vector3 position, Vector3 lookAt)
	{
		var camera = Place<Camera>("Main Camera");
		// The MainCamera tag makes this the camera that Camera.main returns. The RTCamera
		// component is added last, after position and direction are set.
		camera.tag = "MainCamera";
		camera.transform.position = position;
		camera.transform.LookAt(lookAt);
		camera.gameObject.AddComponent<RTCamera>();
		return camera;
	}

	// Job 35
	[Fact]
	public void ALightmapConfigIsSwitchedAtTheReadyPointOrAtOnce()
	{
		// The quay's material starts with a Day texture in _LightMap. The manager runs FillLists
		// after the quay is placed and before any config is used.
		var material = new Material(Shader.Find("Lightmapped"));
		material.SetTexture("_LightMap", new Texture2D(4, 4) { name = "Day" });
		Place<MeshRenderer>("Quay").sharedMaterial = material;
		var manager = Place<LightmapManager>("Lightmaps");
		// With instant switching off, a waiting UseLightmapConfig command only records the wanted
		// config. currentConfig stays null and the quay keeps its Day lightmap until a
		// ReadyToSwitchLightmap command runs.
		manager.instantSwitchAllowed = false;
		manager.FillLists();
		var night = Place<LightmapConfig>("Night");
		night.lightmaps = new[] { "Lightmaps/Night" };
		var use = Place<UseLightmapConfigCommand>("1_Use");
		use.config = night;
		Trigger(use).Execute();
		Assert.Null(manager.currentConfig);
		Assert.NotNull(material.GetTexture("_LightMap"));

		// The ready point applies the pending Night config, and the test expects the quay's old
		// Day lightmap to be gone afterwards.
		Trigger(Place<ReadyToSwitchLightmapCommand>("1_Ready")).Execute();
		Assert.Same(night, manager.currentConfig);
		Assert.Null(material.GetTexture("_LightMap"));

		var day = Place<LightmapConfig>("Day");
		day.lightmaps = new string[0];
		use.config = day;
		// With waitUntilReadyToSwitch off, DoExecute switches straight to the Day config, whose
		// lightmap list is empty, without needing another ready command.
		use.waitUntilReadyToSwitch = false;
		use.DoExecute(null);
		Assert.Same(day, manager.currentConfig);
	}

	// Job 46
	[Fact]
	public void ACutsceneCommandThatWaitsFinishesAfterTheTakesLength()
	{
		// The take is registered as 1 s long. With waitForFinish the command stays unfinished
		// while the take plays, so at 0.9 s it is still running and at 1.1 s it reports finished
		// and successful.
		AnimatorTimeline.SetTakeLength("Intro", 1f);
		var play = Place<PlayAnimatorCommand>("1 Play");
		play.takeName = "Intro";
		play.waitForFinish = true;
		Trigger(play).Execute();

		EngineLoop.RunSeconds(0.9f);
		Assert.True(AnimatorTimeline.isPlaying);
		Assert.False(play.CheckFinished());
		EngineLoop.RunSeconds(0.2f);
		Assert.True(play.finished && play.successful);
	}

	[Fact]
	public void WaitingCutsceneCommandsFinishAtOnceOnPauseOrStopAndAtTheEndOnResume()
	{
		AnimatorTimeline.SetTakeLength("Intro", 1f);
		var play = Place<PlayAnimatorCommand>("1 Play");
		play.takeName = "Intro";
		var pause = Place<PlayAnimatorCommand>("2 Pause");
		pause.playMode = PlayAnimatorCommand.PlayMode.Pause;
		var resume = Place<PlayAnimatorCommand>("3 Resume");
		resume.playMode = PlayAnimatorCommand.PlayMode.Resume;
		var stop = Place<PlayAnimatorCommand>("4 Stop");
		stop.playMode = PlayAnimatorCommand.PlayMode.Stop;
		// Play is the only command in each chain that does not wait. The animator chain and the
		// uSequencer chain mirror each other, so the same timing is checked for both.
		pause.waitForFinish = resume.waitForFinish = stop.waitForFinish = true;
		Trigger(play, pause, resume, stop).Execute();

		var sequence = Place<USSequencer>("Cutscene");
		sequence.Duration = 1f;
		var seqPlay = Place<PlayuSequencer>("1 Play");
		var seqPause = Place<PlayuSequencer>("2 Pause");
		seqPause.playMode = PlayuSequencer.PlayMode.Pause;
		var seqResume = Place<PlayuSequencer>("3 Resume");
		seqResume.playMode = PlayuSequencer.PlayMode.Resume;
		var seqStop = Place<PlayuSequencer>("4 Stop");
		seqStop.playMode = PlayuSequencer.PlayMode.Stop;
		foreach (var command in new[] { seqPlay, seqPause, seqResume, seqStop })
			command.sequence = sequence;
		seqPause.waitForFinish = seqResume.waitForFinish = seqStop.waitForFinish = true;
		Trigger(seqPlay, seqPause, seqResume, seqStop).Execute();

		// Right after Execute, the waiting Pause has already finished while the waiting Resume is
		// still executing.
		Assert.True(pause.finished && seqPause.finished);
		Assert.True(resume.executing && seqResume.executing);
		// 1.1 s is past the 1 s length of both the take and the sequence, so Resume and Stop have
		// both finished by then.
		EngineLoop.RunSeconds(1.1f);
		Assert.True(resume.finished && stop.finished);
		Assert.True(seqResume.finished && seqStop.finished);
	}

	[Fact]
	public void SequencerCommandsThatDoNotWaitFinishAtOnceAndACancelStopsTheirSequence()
	{
		var sequence = Place<USSequencer>("Cutscene");
		sequence.Duration = 2f;
		var play = Place<PlayuSequencer>("1 Play");
		play.sequence = sequence;
		var take = Place<PlayAnimatorCommand>("2 Take");
		take.takeName = "Outro";
		var rate = Place<PlaybackTimeSequenceCommand>("3 Rate");
		rate.sequenzer = sequence;
		rate.playbackTime = 2f;
		// None of these three commands waits, so all of them have finished right after Execute,
		// and the take command has set the current take to Outro.
		Trigger(play, take, rate).Execute();
		Assert.True(play.finished && take.finished && rate.finished);
		Assert.Equal("Outro", AnimatorTimeline.currentTake);
		EngineLoop.RunSeconds(0.5f);
		// The rate command sets a playback time of 2 on the 2 s sequence. So 0.5 s of engine time
		// advances its running time to about 1 s, which is checked to one decimal place.
		Assert.Equal(1f, sequence.RunningTime, 1);

		// Once the play command waits, cancelling it stops the sequence and rewinds its running
		// time to 0.
		play.waitForFinish = true;
		Trigger(play).Execute();
		play.DoCancel();
		Assert.False(sequence.IsPlaying);
		Assert.Equal(0f, sequence.RunningTime);

		// With dontStopOnCancel, the cancelled command still finishes, but the sequence keeps
		// playing.
		play.dontStopOnCancel = true;
		Trigger(play).Execute();
		play.DoCancel();
		Assert.True(play.finished && sequence.IsPlaying);
	}

	static Water Ocean(out RenderTextureRenderer gridTexture, bool reflecting = false)
	{
		// When a reflecting ocean is asked for, the reflection renderer is added before the
		// renderer, grid and Water components. The grid texture renderer is placed as a child of
		// the ocean and wired into the Water.
		var ocean = Place("Ocean");
		if (reflecting)
			ocean.AddComponent<ReflectionTextureRenderer>();
		ocean.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Ocean"));
		ocean.AddComponent<ProjectedGrid>();
		var grid = ocean.AddComponent<DynamicGrid>();
		// sizeX 32 and sizeY 16 give the 33 by 17 grid size, grid texture and mesh vertex count
		// that the first water test expects.
		grid.sizeX = 32;
		grid.sizeY = 16;
		gridTexture = Place<RenderTextureRenderer>("Grid Texture", ocean);
		gridTexture.material = new Material(Shader.Find("Grid"));
		var water = ocean.AddComponent<Water>();
		water.gridTextureRenderer = gridTexture;
		return water;
	}

	// Job 67
	[Fact]
	public void TheWaterPushesItsWaveAndFogSettingsIntoItsMaterialWhenACameraRendersIt()
	{
		var sun = Place<DirectionalSun>("Sun");
		sun.transform.rotation = Quaternion.Euler(50f, 30f, 0f);
		var config = Place<WaterConfig>("Water Config");
		config.gerstnerWave2.amplitude = 1.5f;
		config.noiseFadeOutDensity = 0.02f;
		config.invFadeParemeter = new WaterConfig.InvFadeParemeter();
		config.distortParams = new WaterConfig.DistortParams();
		RenderTextureRenderer gridTexture;
		var water = Ocean(out gridTexture);
		var camera = MainCamera(new Vector3(0f, 10f, -30f), Vector3.zero);

		EngineLoop.RunFrame();
		camera.Render();
		camera.Render();

		var material = water.renderer.sharedMaterial;
		// The 1.5 in the second place is this config's gerstnerWave2 amplitude.
		Assert.Equal(new Vector4(0.14f, 1.5f, 0.175f, 0.225f), material.GetVector("_GAmplitude"));
		Assert.Equal(0.02f, material.GetFloat("NoiseFadeOutDensity"));
		Assert.Equal(1000f, material.GetVector("InvFadeParemeter").z);
		Assert.Equal(sun.transform.forward, (Vector3)material.GetVector("SunDir"));
		// GridSize carries the dynamic grid's vertex counts, 32 + 1 and 16 + 1, and the grid
		// texture has the same size.
		Assert.Equal(new Vector4(33f, 17f, 0f, 0f), material.GetVector("GridSize"));
		var gridTex = material.GetTexture("_GridTex");
		Assert.Equal(33, gridTex.width);
		Assert.Equal(17, gridTex.height);
		// The grid texture renderer works on its materialCopy. Water settings such as
		// NoiseFadeOutDensity land in the copy, while the original grid material never gets the
		// property.
		Assert.Equal(1f, gridTexture.materialCopy.GetFloat("ProjectedGridInitialized"));
		Assert.Equal(0.02f, gridTexture.materialCopy.GetFloat("NoiseFadeOutDensity"));
		Assert.False(gridTexture.material.HasProperty("NoiseFadeOutDensity"));
		Assert.Equal(33 * 17, water.GetComponent<MeshFilter>().sharedMesh.vertexCount);
		Assert.True(Shader.IsKeywordEnabled("WATER_HQ"));
	}

	[Fact]
	public void TheWaterDriftsWithTheWindAndSwitchesItsShaderStateByFramesAndQuality()
	{
		var wind = Place<Wind>("Wind");
		wind.power = 2f;
		var config = Place<WaterConfig>("Water Config");
		config.noiseAnimSpeed = new Vector4(1f, 3f, 0.5f, 0f);
		config.invFadeParemeter = new WaterConfig.InvFadeParemeter();
		config.distortParams = new WaterConfig.DistortParams();
		RenderTextureRenderer gridTexture;
		var water = Ocean(out gridTexture);
		// With influenceInitFrames at 3, the InitDisplacement global is still 1 after two frames
		// and drops to 0 on the third.
		water.influenceInitFrames = 3;
		water.waterHeightTextureRenderer = Place<RenderTextureRenderer>("Height Texture", water.gameObject);
		water.waterHeightTextureRenderer.material = new Material(Shader.Find("Height"));
		water.waterHeightTextureRenderer.material.SetFloat("maxHeight", 2f);
		var camera = MainCamera(new Vector3(0f, 10f, -30f), Vector3.zero);

		EngineLoop.RunFrames(2);
		Assert.Equal(1f, Shader.GetGlobalFloat("InitDisplacement"));
		// The third frame ends the init phase. The drift expected below equals (-1·2, -3, -0.5·2)
		// × 0.06, which is the anim speed with x and z multiplied by the wind power of 2.
		EngineLoop.RunFrame();
		Assert.Equal(0f, Shader.GetGlobalFloat("InitDisplacement"));
		// x and z speed scaled by the wind's power, y not; the offset drifts against the speed.
		Near(new Vector3(-0.12f, -0.18f, -0.06f), water.noiseTimeOffset);

		// Quality 0 selects WATER_LQ, and the same render also sets the grid amplitude. Setting
		// debug then switches to WATER_DEBUG and passes debugFoam into the material, and quality 1
		// without debug selects WATER_MQ. Each switch turns off the keyword that was enabled
		// before it.
		water.quality = 0;
		camera.Render();
		// The grid must reach as high as both noises and the height texture can lift the water.
		Assert.Equal(new Vector4(0f, 6.03f, 0f, 0f), gridTexture.materialCopy.GetVector("Amplitude"));
		Assert.True(Shader.IsKeywordEnabled("WATER_LQ") && !Shader.IsKeywordEnabled("WATER_HQ"));
		water.debug = true;
		water.debugFoam = 0.7f;
		camera.Render();
		Assert.True(Shader.IsKeywordEnabled("WATER_DEBUG") && !Shader.IsKeywordEnabled("WATER_LQ"));
		Assert.Equal(0.7f, water.renderer.sharedMaterial.GetFloat("debugFoam"));
		water.debug = false;
		water.quality = 1;
		camera.Render();
		Assert.True(Shader.IsKeywordEnabled("WATER_MQ") && !Shader.IsKeywordEnabled("WATER_DEBUG"));
	}

	[Fact]
	public void TheWaterTakesAMirroredReflectionOnlyForCamerasWhoseSlotWantsOne()
	{
		RenderTextureRenderer gridTexture;
		var water = Ocean(out gridTexture, true);
		var settings = water.GetComponent<ReflectionCameraConfig>();
		// The mirror camera keeps the main camera's layers that pass the filter and adds the extra
		// layer: (1|2) & (1|4) gives 1, and adding 8 gives 1|8.
		settings.cullingMaskFilter = 1 | 4;
		settings.cullingMaskAdditional = 8;
		// textureRelWidth 0.5 makes the reflection texture half the screen width, while its height
		// stays the full screen height.
		settings.textureRelWidth = 0.5f;
		settings.farClip = 500f;
		var camera = MainCamera(new Vector3(0f, 10f, -30f), Vector3.zero);
		camera.cullingMask = 1 | 2;
		var slot = camera.gameObject.AddComponent<CameraSetupSlot>();
		slot.reflections = true;
		// The RTCamera reads from its slot whether to take a reflection, and here the slot asks
		// for one.
		camera.GetComponent<RTCamera>().slot = slot;

		EngineLoop.RunFrame();
		camera.Render();
		var texture = water.renderer.sharedMaterial.GetTexture("_ReflectionTex");
		Assert.Equal(Screen.width / 2, texture.width);
		Assert.Equal(Screen.height, texture.height);
		var mirror = GameObject.Find("Reflection Camera for Main Camera").camera;
		Assert.Same(texture, mirror.targetTexture);
		// The mirror camera sits mirrored in the water plane y = 0, so the main camera at (0, 10,
		// -30) gives (0, -10, -30).
		Assert.Equal(new Vector3(0f, -10f, -30f), mirror.transform.position);
		Assert.Equal(1 | 8, mirror.cullingMask);
		Assert.Equal(500f, mirror.farClipPlane);
		Assert.Equal(camera.nearClipPlane, mirror.nearClipPlane);
		// The oblique near plane lies on the water: a point on it maps to the near clip depth -1.
		Vector3 p = mirror.worldToCameraMatrix.MultiplyPoint(new Vector3(3f, 0f, 5f));
		Vector4 c = mirror.projectionMatrix * new Vector4(p.x, p.y, p.z, 1f);
		Assert.Equal(-1f, c.z / c.w, 3);

		// The reflection texture is cleared by hand and reflections are turned off, so this render
		// must not put a texture back. Disabling the reflection renderer then destroys both the
		// mirror camera and its texture, which Unity's == reports as null.
		water.renderer.sharedMaterial.SetTexture("_ReflectionTex", null);
		slot.reflections = false;
		camera.Render();
		Assert.Null(water.renderer.sharedMaterial.GetTexture("_ReflectionTex"));
		water.GetComponent<ReflectionTextureRenderer>().enabled = false;
		Assert.True(mirror == null && texture == null);
	}

	static WaterInfluenceTexture Influence(GameObject boat, out Camera camera)
	{
		// The zone is a child of the boat. It holds a disabled orthographic camera that renders
		// into a 64 by 64 influence texture.
		var zone = Place<Zone>("Influence", boat);
		zone.size = new Vector3(40f, 10f, 20f);
		camera = Place<Camera>("Influence Camera", zone.gameObject);
		camera.enabled = false;
		camera.gameObject.AddComponent<OrthoCamera>();
		var influence = zone.gameObject.AddComponent<WaterInfluenceTexture>();
		influence.influenceCamera = camera;
		influence.influenceMaterial = new Material(Shader.Find("Influence"));
		influence.influenceRenderTexture = new RenderTexture(64, 64, 0);
		camera.targetTexture = influence.influenceRenderTexture;
		return influence;
	}

	// Job 69
	[Fact]
	public void TheInfluenceTextureFollowsTheBoat()
	{
		var boat = Place("Boat");
		var body = boat.AddComponent<Rigidbody>();
		body.useGravity = false;
		body.velocity = new Vector3(2f, 0f, 1f);
		Camera camera;
		var influence = Influence(boat, out camera);

		EngineLoop.RunSeconds(1f);
		var texture = influence.getTexture();
		var water = new Material(Shader.Find("Ocean"));
		influence.SetParameters(water, "_Influence");

		Assert.Same(influence.influenceRenderTexture, texture);
		Assert.True(influence.influenceRenderTexture.IsCreated());
		// The zone's world position is its minimum corner: the boat position minus half of (40,
		// 10, 20). The camera sits half the height below the boat, at the zone's bottom. Its
		// orthographic size 10 is half the zone depth of 20, and its aspect 2 is 40 / 20.
		Assert.Equal(boat.transform.position - new Vector3(20f, 5f, 10f), (Vector3)water.GetVector("_Influence_worldPos"));
		Assert.Equal(new Vector4(40f, 10f, 20f, 0f), water.GetVector("_Influence_worldSize"));
		Assert.Equal(boat.transform.position + new Vector3(0f, -5f, 0f), camera.transform.position);
		Assert.True(camera.orthographic);
		Assert.Equal(10f, camera.orthographicSize);
		Assert.Equal(2f, camera.aspect);
		// The zone height of 10 is also published as a global shader float.
		Assert.Equal(10f, Shader.GetGlobalFloat("WaterInfluenceZoneHeight"));
	}

	[Fact]
	public void ABoatPlacedAtTimeZeroSendsItsVelocityToItsMaterial()
	{
		var boat = Place("Boat");
		boat.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Wake"));
		var body = boat.AddComponent<Rigidbody>();
		body.useGravity = false;
		body.velocity = new Vector3(2f, 0f, 1f);
		boat.AddComponent<WaterInfluence>();
		// The scene's first frame runs at time 0, as in the engine.
		Time.timeScale = 0f;
		EngineLoop.RunFrame();
		Time.timeScale = 1f;
		// After 1.1 s of motion at (2, 0, 1), the velocity in the Wake material must match within
		// 0.01.
		EngineLoop.RunSeconds(1.1f);

		Vector3 velocity = boat.renderer.sharedMaterial.GetVector("Velocity");
		Assert.True(Vector3.Distance(new Vector3(2f, 0f, 1f), velocity) < 0.01f, velocity.ToString());
	}

	[Fact]
	public void TheInfluencePostPassTakesTheInfluenceZoneAndTheWaterSettingsEachFrame()
	{
		Place<Water>("Ocean");
		Camera camera;
		var influence = Influence(Place("Boat"), out camera);
		// The influence zone sits at y 2 with a height of 10, so its top at 2 + 5 gives the
		// WaterInfluenceZoneTopY of 7 expected below.
		influence.transform.position = new Vector3(0f, 2f, 0f);
		var post = Place<WaterInfluencePostTexture>("Influence Post", influence.gameObject);
		post.transform.localPosition = Vector3.zero;
		post.influenceTexture = influence;
		var renderer = post.GetComponent<RenderTextureRenderer>();
		renderer.material = new Material(Shader.Find("InfluencePost"));
		renderer.width = 32;
		renderer.height = 16;

		EngineLoop.RunFrame();
		// The post pass's own zone takes the influence zone's size during the frame.
		Assert.Equal(new Vector3(40f, 10f, 20f), post.GetComponent<Zone>().size);
		Assert.Equal(7f, renderer.materialCopy.GetFloat("WaterInfluenceZoneTopY"));
		Assert.Equal(10f, renderer.materialCopy.GetFloat("WaterInfluenceZoneHeight"));
		// No sun is placed in this scene, and the post pass is expected to use a straight-down sun
		// direction.
		Assert.Equal(-Vector3.up, (Vector3)renderer.materialCopy.GetVector("SunDir"));
		Assert.Equal(32, renderer.getTexture().width);
		// As with the grid texture, the values go into materialCopy while the assigned material
		// stays without them, and the render texture follows the width of 32.
		Assert.False(renderer.material.HasProperty("WaterInfluenceZoneHeight"));
	}

	// Job 70
	[Fact]
	public void ANoiseTextureTilesAndAWorldAlignedTextureHandsItsZoneToMaterials()
	{
		var noise = Place<NoiseTexture>("Noise");
		noise.width = 8;
		noise.height = 4;
		var aligned = Place<WorldAlignedTexture>("Sea Noise");
		aligned.texture = noise;
		aligned.transform.position = new Vector3(100f, 0f, 50f);
		aligned.GetComponent<Zone>().size = new Vector3(200f, 10f, 100f);
		EngineLoop.RunFrame();

		var texture = (Texture2D)noise.getTexture();
		Assert.Equal(8, texture.width);
		// The texture tiles: the left column's red equals the right column's green, and the bottom
		// row's red equals the top row's blue.
		for (int y = 0; y < 4; y++)
			Assert.Equal(texture.GetPixel(0, y).r, texture.GetPixel(7, y).g);
		for (int x = 0; x < 8; x++)
			Assert.Equal(texture.GetPixel(x, 0).r, texture.GetPixel(x, 3).b);
		var material = new Material(Shader.Find("Ocean"));
		aligned.SetParameters(material, "_Noise");
		// texelSize holds 1/width, 1/height, width and height of the 8 by 4 texture. worldPos is
		// the zone's minimum corner: (100, 0, 50) minus half of (200, 10, 100) gives (0, -5, 0).
		Assert.Equal(new Vector4(1f / 8, 1f / 4, 8f, 4f), material.GetVector("_Noise_texelSize"));
		Assert.Equal(new Vector4(0f, -5f, 0f, 0f), material.GetVector("_Noise_worldPos"));
		Assert.Equal(new Vector4(200f, 10f, 100f, 0f), material.GetVector("_Noise_worldSize"));

		// A zero width keeps the current width; with no texture there is none to keep.
		noise.width = 0;
		noise.height = 2;
		EngineLoop.RunFrame();
		Assert.Equal(new Vector2(8f, 2f), new Vector2(noise.texture.width, noise.texture.height));
		noise.enabled = false;
		// Once the component is disabled, recreateTexture reports false.
		Assert.False(noise.recreateTexture());
	}

	[Fact]
	public void ARenderTextureIsMadeClearedResizedOnDemandAndReportedWhenLost()
	{
		var camera = Place<Camera>("Camera");
		var lost = 0;
		camera.gameObject.AddComponent<RenderTextureLostEvent>().OnTrigger += (sender, args) => lost++;
		var managed = Place<RTRenderTexture>("Target");
		managed.width = 4;
		managed.height = 2;
		managed.clearColor = Color.red;
		// The managed texture is 4 by 2, cleared to red when it is created, and attached as the
		// camera's target.
		managed.autoAttachAsRenderTargetToCam = camera;
		EngineLoop.RunFrame();

		var texture = (RenderTexture)managed.getTexture();
		Assert.Same(texture, camera.targetTexture);
		// Reads the bottom-left pixel by making the render texture active for ReadPixels, then
		// resets RenderTexture.active.
		Func<Color> firstPixel = () =>
		{
			RenderTexture.active = texture;
			var copy = new Texture2D(1, 1);
			copy.ReadPixels(new Rect(0f, 0f, 1f, 1f), 0, 0);
			RenderTexture.active = null;
			return copy.GetPixel(0, 0);
		};
		Assert.Equal(Color.red, firstPixel());
		managed.width = 8;
		// A size change alone does not rebuild the texture. Only with recreateTextureOnDemand does
		// recreateTextureIfNecessary rebuild it, and the same RenderTexture object then reports
		// the new width of 8.
		Assert.False(managed.recreateTextureIfNecessary());
		managed.recreateTextureOnDemand = true;
		Assert.True(managed.recreateTextureIfNecessary());
		Assert.Equal(8, texture.width);

		// After a Release, getTexture hands back the same object, recreated and cleared red again,
		// and the next render raises no lost event. A Release followed directly by a render raises
		// the event once.
		texture.Release();
		Assert.Same(texture, managed.getTexture());
		Assert.Equal(Color.red, firstPixel());
		camera.Render();
		Assert.Equal(0, lost);
		texture.Release();
		camera.Render();
		Assert.Equal(1, lost);
	}

	/// <summary>
	/// A ripple pool of 16 x 16 vertices over a terrain, after its first frame.
	/// </summary>
	static MeshWater Pool()
	{
		Place<Terrain>("Terrain");
		var pool = Place("Pool");
		// Components are added while the pool is inactive, so MeshWater finds the collider, grid
		// and renderer when it activates. 15 cells per side give 16 by 16 vertices, indexed as row
		// * 16 + column.
		pool.SetActive(false);
		pool.AddComponent<BoxCollider>();
		var grid = pool.AddComponent<DynamicGrid>();
		grid.sizeX = 15;
		grid.sizeY = 15;
		pool.AddComponent<MeshRenderer>();
		var water = pool.AddComponent<MeshWater>();
		pool.SetActive(true);
		EngineLoop.RunFrame();
		return water;
	}

	// Job 71
	[Fact]
	public void ABallDroppedIntoTheRippleWaterMakesARippleAndIsUsedUp()
	{
		var pool = Pool().gameObject;
		var mesh = pool.GetComponent<MeshFilter>().sharedMesh;
		// After the first frame, the center vertex (8, 8) is raised above 0.9 while vertex (4, 4)
		// is still flat.
		Assert.True(mesh.vertices[8 * 16 + 8].y > 0.9f);
		Assert.Equal(0f, mesh.vertices[4 * 16 + 4].y);

		var ball = Place<SphereCollider>("Ball");
		ball.tag = "Ball";
		ball.transform.position = new Vector3(0.25f, 0f, 0.25f);
		ball.transform.localScale = Vector3.one * 0.25f;
		// The trigger message is sent by hand. A ball of scale 0.25 at (0.25, 0, 0.25) raises
		// vertex (4, 4) above 1 after one frame, and the ball object is destroyed.
		pool.SendMessage("OnTriggerEnter", ball);
		EngineLoop.RunFrame();
		Assert.True(mesh.vertices[4 * 16 + 4].y > 1f);
		Assert.True(ball == null);
	}

	[Fact]
	public void ARippleAtTheStartOfARowSpreadsAlongItsOwnRow()
	{
		var water = Pool();
		// Pressure at column 0 of row 8 must raise its neighbour in the same row, index 8 * 16 +
		// 1. It must not reach the last vertex of row 7, index 7 * 16 + 15, which comes directly
		// before it in the vertex array.
		water.SetPreassure(new Vector2(0, 8), 1f, 1f);
		EngineLoop.RunFrame();

		var mesh = water.GetComponent<MeshFilter>().sharedMesh;
		Assert.True(mesh.vertices[8 * 16 + 1].y > 0f);
		Assert.Equal(0f, mesh.vertices[7 * 16 + 15].y);
	}

	[Fact]
	public void ThePressureGeneratorPutsAnImpulseForOneFrameInsideAFixedBorder()
	{
		var target = Place("Pressure");
		target.SetActive(false);
		// The size is set while the object is inactive, so it is in place when the object
		// activates.
		var texture = target.AddComponent<TemporaryTexture2D>();
		texture.width = 16;
		texture.height = 16;
		target.SetActive(true);
		Place<RandomTexturePressureGenerator>("Generator").target = texture;
		// Counts the pixels whose blue channel is exactly 1, which are the impulse marks.
		Func<int> impulses = () =>
		{
			int count = 0;
			foreach (var pixel in texture.texture.GetPixels())
				count += pixel.b == 1f ? 1 : 0;
			return count;
		};

		// Space triggers one batch of impulses. Border pixels such as (0, 7) and (9, 15) stay
		// opaque black, the next frame has no impulse left, and deactivating the target releases
		// its texture.
		Input.PressKey(KeyCode.Space);
		EngineLoop.RunFrame();
		Assert.True(impulses() > 0);
		Assert.Equal(new Color(0f, 0f, 0f, 1f), texture.texture.GetPixel(0, 7));
		Assert.Equal(new Color(0f, 0f, 0f, 1f), texture.texture.GetPixel(9, 15));
		EngineLoop.RunFrame();
		Assert.Equal(0, impulses());
		target.SetActive(false);
		Assert.Null(texture.texture);
	}

	// Job 72
	[Fact]
	public void LightningFlashesFarBehindTheCameraAndItsThunderFollowsLater()
	{
		var camera = Place<Camera>("Camera");
		camera.transform.position = new Vector3(10f, 2f, 10f);
		var prefabs = Place("Prefabs");
		// The prefab holder is inactive, so the Flash template itself does not run.
		prefabs.SetActive(false);
		var flash = Place("Flash", prefabs);
		flash.AddComponent<Light>();
		flash.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Flash"));
		flash.AddComponent<AudioSource>();
		flash.AddComponent<LightningInstance>().lightFlashes = 3;
		flash.AddComponent<Lifecycle>();
		var thunder = Place<ThunderAndLightning>("Weather");
		thunder.lightningPrefabs = new[] { flash };
		thunder.lightningSounds = new[] { new AudioClip { length = 2f, frequency = 1000 } };
		// Each range collapses to a single value: a flash every 1 s, thunder 0.5 s later, 100
		// units away, with the X and Z angle ranges and the maximum Y angle at 0. The flash
		// therefore lands at the camera's (10, 2, 10) moved 100 along -z, which is (10, 2, -90).
		thunder.minTimeBetweenFlashes = thunder.maxTimeBetweenFlashes = 1f;
		thunder.minThunderDelay = thunder.maxThunderDelay = 0.5f;
		thunder.minDistance = thunder.maxDistance = 100f;
		thunder.minAngleX = thunder.maxAngleX = thunder.maxAngleY = thunder.minAngleZ = thunder.maxAngleZ = 0f;
		thunder.active3dCamera = camera;

		// At 1.01 s no flash exists yet, and it appears in the next frame.
		EngineLoop.RunSeconds(1.01f);
		Assert.Equal(0, thunder.transform.childCount);
		EngineLoop.RunFrame();
		Assert.Equal(1, thunder.transform.childCount);
		var lightning = thunder.transform.GetChild(0).gameObject;
		Near(new Vector3(10f, 2f, -90f), lightning.transform.position);
		// The lifetime of 2.5 equals the 0.5 s thunder delay plus the 2 s sound clip. The sound
		// plays from time 0 until the delay has passed, the three light flashes are over by 0.2 s,
		// and the object is destroyed after its lifetime.
		Assert.Equal(2.5f, lightning.GetComponent<Lifecycle>().lifetime);
		var sound = lightning.GetComponent<AudioSource>();
		Assert.True(sound.isPlaying && sound.time == 0f);
		EngineLoop.RunSeconds(0.2f);
		Assert.False(lightning.renderer.enabled || lightning.GetComponent<Light>().enabled);
		EngineLoop.RunSeconds(0.4f);
		Assert.True(sound.time > 0f);
		EngineLoop.RunSeconds(2f);
		Assert.True(lightning == null);
	}

	[Fact]
	public void FogCloudsAndAtmosphereTakeTheirSettingsEveryFrame()
	{
		var sun = Place<Light>("Sun");
		sun.color = new Color(1f, 0.5f, 0f, 1f);
		sun.transform.rotation = Quaternion.Euler(30f, 0f, 0f);
		var fog = Place<FogController>("Fog");
		fog.fogEnabled = true;
		fog.fogColor = new Color(0.2f, 0.2f, 0.2f, 1f);
		fog.fogDensity = 0.05f;
		fog.light = sun;
		// The expected fog color is fogColor plus the light color times fogColorFromLightFactor:
		// (0.2 + 1·0.5, 0.2 + 0.5·0.5, 0.2 + 0·0.5) gives (0.7, 0.45, 0.2), with alpha 1.
		fog.fogColorFromLightFactor = new Color(0.5f, 0.5f, 0.5f, 0f);
		var clouds = Place("Clouds");
		clouds.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Clouds"));
		// The clouds are deactivated before the cloud layer is added, so its sun is assigned
		// before it activates.
		clouds.SetActive(false);
		clouds.AddComponent<RTRainCloudLayer>().sun = sun;
		clouds.SetActive(true);
		var camera = Place<Camera>("Camera");
		camera.transform.position = new Vector3(5f, 3f, 7f);
		var atmosphere = Place<AtmosphereFollow>("Atmosphere");
		atmosphere.transform.position = new Vector3(0f, 50f, 0f);
		atmosphere.followCamera = camera;

		EngineLoop.RunFrame();
		Assert.True(RenderSettings.fog);
		Assert.Equal(0.05f, RenderSettings.fogDensity);
		Assert.Equal(new Color(0.7f, 0.45f, 0.2f, 1f), RenderSettings.fogColor);
		var material = clouds.renderer.sharedMaterial;
		// The cloud layer supplies a 128-wide noise texture, the sun color, and the negated y of
		// the sun's forward direction as _SunAngle.
		Assert.Equal(128, material.GetTexture("_NoiseTexture").width);
		Assert.Equal((Vector4)sun.color, material.GetVector("_SunColor"));
		Assert.Equal(-sun.transform.forward.y, material.GetFloat("_SunAngle"), 5);
		// The atmosphere takes the camera's x and z but keeps its own height of 50.
		Assert.Equal(new Vector3(5f, 50f, 7f), atmosphere.transform.position);
	}

	static Material ColorCorrectionMaterial(RTColorCorrection effect)
	{
		// Reads the effect's private curMaterial field through reflection. The tests check its
		// properties and check that it is gone while the effect is disabled.
		return (Material)typeof(RTColorCorrection).GetField("curMaterial", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(effect);
	}

	// Job 73
	[Fact]
	public void TheImageEffectsOfTheCameraTakeTheirSettingsWhenItRenders()
	{
		var sun = Place<Light>("Sun");
		sun.color = Color.yellow;
		var drops = Place<Camera>("Rain Droplet Camera");
		drops.enabled = false;
		var view = Place("Main Camera");
		// The main camera object stays inactive until the camera, RTCamera and all three effects
		// are configured. The blur starts disabled and is turned on by the EnableBlur command.
		view.SetActive(false);
		var camera = view.AddComponent<Camera>();
		view.AddComponent<RTCamera>();
		var grading = view.AddComponent<RTColorCorrection>();
		grading.curShader = Shader.Find("ColorCorrection");
		grading.brightnessAmount = 1.2f;
		grading.colorizeColor = Color.cyan;
		var rain = view.AddComponent<RainDropletImageEffect>();
		rain.active3dCamera = camera;
		rain.rainDropletCam = drops;
		rain.rainMaterial = new Material(Shader.Find("RainDroplets"));
		rain.sun = sun;
		var blur = view.AddComponent<BlurEffect>();
		blur.enabled = false;
		var enableBlur = Place<EnableBlurCommand>("1 Blur");
		enableBlur.blur = blur;
		enableBlur.enabled = true;
		view.SetActive(true);

		EngineLoop.RunFrame();
		Trigger(enableBlur).Execute();
		camera.Render();
		Assert.True(blur.enabled && drops.enabled);
		Assert.Equal(1.2f, ColorCorrectionMaterial(grading).GetFloat("_BrightnessAmount"));
		Assert.Equal(Color.cyan, ColorCorrectionMaterial(grading).GetColor("_ColorizeColor"));
		var buffer = (RenderTexture)rain.rainMaterial.GetTexture("_DropBuffer");
		// The droplet buffer is a quarter of the screen width and is the droplet camera's target.
		// The sun's yellow becomes specularColor, and the unrotated sun gives a forward lightDir.
		Assert.Equal(Screen.width / 4, buffer.width);
		Assert.Same(buffer, drops.targetTexture);
		Assert.Equal(Color.yellow, rain.rainMaterial.GetColor("specularColor"));
		Assert.Equal((Vector4)Vector3.forward, rain.rainMaterial.GetVector("lightDir"));

		grading.enabled = false;
		// Disabling the correction effect destroys its material. After re-enabling, the next
		// render builds it again with the new brightness of 0.8.
		Assert.True(ColorCorrectionMaterial(grading) == null);
		grading.enabled = true;
		grading.brightnessAmount = 0.8f;
		camera.Render();
		Assert.Equal(0.8f, ColorCorrectionMaterial(grading).GetFloat("_BrightnessAmount"));
	}

	[Fact]
	public void RainDropletsSwitchTheirCameraWithTheEffectAndNeedAGameCamera()
	{
		var drops = Place<Camera>("Rain Droplet Camera");
		var emitter = Place<ParticleEmitter>("Drops", drops.gameObject);
		var view = Place("Main Camera");
		view.SetActive(false);
		var camera = view.AddComponent<Camera>();
		var rain = view.AddComponent<RainDropletImageEffect>();
		rain.active3dCamera = camera;
		rain.rainDropletCam = drops;
		rain.rainMaterial = new Material(Shader.Find("RainDroplets"));
		view.SetActive(true);

		// Without an RTCamera on the view, rendering creates no drop buffer. Once one is added,
		// the buffer appears and the droplet camera gets a RenderTextureLostEvent.
		camera.Render();
		Assert.Null(rain.rainMaterial.GetTexture("_DropBuffer"));
		view.AddComponent<RTCamera>();
		camera.Render();
		var buffer = (RenderTexture)rain.rainMaterial.GetTexture("_DropBuffer");
		Assert.NotNull(drops.GetComponent<RenderTextureLostEvent>());

		rain.enabled = false;
		// Disabling the effect turns off the droplet camera and its emitter and releases the
		// buffer. Re-enabling and rendering turns them back on with a new target texture.
		Assert.False(drops.enabled || emitter.enabled || buffer.IsCreated());
		rain.enabled = true;
		camera.Render();
		Assert.True(drops.enabled && emitter.enabled);
		Assert.NotSame(buffer, drops.targetTexture);
	}

	// Job 74
	[Fact]
	public void TheMeshMergerJoinsTheChildMeshesIntoOneSkinnedMesh()
	{
		var ship = Place("Ship");
		ship.SetActive(false);
		foreach (var part in new[] { "Hull", "Mast" })
		{
			var mesh = new Mesh();
			mesh.vertices = new[] { Vector3.zero, Vector3.up, Vector3.right };
			mesh.normals = new[] { -Vector3.forward, -Vector3.forward, -Vector3.forward };
			mesh.uv = new[] { new Vector2(0f, 0f), new Vector2(0f, 1f), new Vector2(1f, 0f) };
			mesh.triangles = new[] { 0, 1, 2 };
			var filter = Place<MeshFilter>(part, ship);
			filter.sharedMesh = mesh;
			filter.gameObject.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find(part));
		}
		// An empty meshFilters array leaves the merger to collect the child filters itself, Hull
		// then Mast.
		ship.AddComponent<MeshMerger>().meshFilters = new MeshFilter[0];
		ship.SetActive(true);
		EngineLoop.RunFrame();

		var skinned = ship.GetComponent<SkinnedMeshRenderer>();
		// Each part has three vertices, so the second triangle's indices are shifted by 3 to give
		// 3, 4, 5. Vertex 4 belongs to Mast, hence bone index 1. The merged renderer takes the
		// first part's material, and the part renderers are disabled.
		Assert.Equal(new[] { 0, 1, 2, 3, 4, 5 }, skinned.sharedMesh.triangles);
		Assert.Equal(1, skinned.sharedMesh.boneWeights[4].boneIndex0);
		Assert.Equal(new[] { "Hull", "Mast" }, Array.ConvertAll(skinned.bones, b => b.name));
		Assert.Equal("Hull", skinned.sharedMaterial.shader.name);
		Assert.False(ship.transform.GetChild(0).renderer.enabled || ship.transform.GetChild(1).renderer.enabled);
	}

	[Fact]
	public void TheMeshMergerTakesTheMeshOfItsOwnObjectToo()
	{
		var ship = Place("Ship");
		ship.SetActive(false);
		var mesh = new Mesh();
		mesh.vertices = new[] { Vector3.zero, Vector3.up, Vector3.right };
		mesh.normals = new[] { -Vector3.forward, -Vector3.forward, -Vector3.forward };
		mesh.uv = new[] { new Vector2(0f, 0f), new Vector2(0f, 1f), new Vector2(1f, 0f) };
		mesh.triangles = new[] { 0, 1, 2 };
		ship.AddComponent<MeshFilter>().sharedMesh = mesh;
		ship.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Hull"));
		ship.AddComponent<MeshMerger>().meshFilters = new MeshFilter[0];
		ship.SetActive(true);
		EngineLoop.RunFrame();

		// With no children, the object's own mesh becomes the merged skinned mesh, and the
		// object's renderer is then a SkinnedMeshRenderer.
		var skinned = ship.renderer as SkinnedMeshRenderer;
		Assert.NotNull(skinned);
		Assert.Equal(new[] { 0, 1, 2 }, skinned.sharedMesh.triangles);
		Assert.Equal("Hull", skinned.sharedMaterial.shader.name);
	}

	// Job 75
	[Fact]
	public void QuitEndsTheLoop()
	{
		var wait = Place<graph.WaitFrameCommand>("1 Wait");
		wait.waitFrame = 3;
		Trigger(wait, Place<QuitGameCommand>("2 Quit")).Execute();
		// The quit command runs after a 3-frame wait. So although 100 frames were requested, the
		// frame count ends between 3 and 5.
		EngineLoop.RunFrames(100);
		Assert.True(EngineLoop.QuitRequested);
		Assert.InRange(Time.frameCount, 3, 5);
	}

	[Fact]
	public void AWebLinkCommandOpensItsLocalizedAddress()
	{
		// A command without a localize component opens its default address. One with a
		// KGFUILocalize key opens the address from the English table after one frame has run.
		Place<Localization>("Localization").languages = new[] { "Rendering_EN" };
		var plain = Place<OpenWebLinkCommand>("1 Link");
		Trigger(plain).Execute();
		Assert.Equal("http://www.studio.example", Application.LastOpenedURL);

		var localized = Place<OpenWebLinkCommand>("1 Link");
		localized.gameObject.AddComponent<KGFUILocalize>().key = "link.shop";
		EngineLoop.RunFrame();
		Trigger(localized).Execute();
		Assert.Equal("http://shop.studio.example/en", Application.LastOpenedURL);
	}

	[Fact]
	public void AScreenshotReachesItsUITextureAtTheEndOfTheFrame()
	{
		var image = Place<UITexture>("Screenshot");
		var shot = Place<TakeScreenshotCommand>("1 Shot");
		shot.screenshot = image;
		Trigger(shot).Execute();
		// The capture waits for the end of the frame, so the UITexture is still empty right after
		// Execute. A command with no UITexture finishes unsuccessfully.
		Assert.Null(image.mainTexture);
		EngineLoop.RunFrame();
		Assert.Equal(Screen.width, image.mainTexture.width);
		Assert.Equal(Screen.height, image.mainTexture.height);
		Assert.True(shot.finished && shot.successful);

		var nowhere = Place<TakeScreenshotCommand>("1 Shot");
		Trigger(nowhere).Execute();
		Assert.True(nowhere.finished && !nowhere.successful);
	}

	// Job 78
	[Fact]
	public void ADebugCommandLogsItsTextAtItsLevelAndAnEditorMessagePassesInAGame()
	{
		var debug = Place<DebugCommand>("1 Debug");
		debug.text = "reached the harbour";
		debug.debugBase.debug = true;
		debug.debugBase.logObjectName = true;
		var editorOnly = Place<EditorMessageCommand>("2 Message");
		var trigger = Trigger(debug, editorOnly);

		// With logObjectName on, the logged line is prefixed with the object name, and the
		// editor-only message command still finishes in a game.
		var output = Console(() => trigger.Execute());
		Assert.Contains("1 Debug: reached the harbour", output);
		Assert.True(editorOnly.finished);

		// A command at Detail level is not logged when the base level is Rough.
		debug.debugLevel = RTBase.DebugLevel.Detail;
		debug.debugBase.debugLevel = RTBase.DebugLevel.Rough;
		Assert.DoesNotContain("harbour", Console(() => trigger.Execute()));
	}

	// Job 79
	[Fact]
	public void TheRayProbeTellsWhetherTheMouseIsOverItsOwnCollider()
	{
		var camera = Place<Camera>("Camera");
		var target = Place<BoxCollider>("Target");
		target.transform.position = new Vector3(0f, 0f, 10f);
		var probe = target.gameObject.AddComponent<RayCastHitTester>();
		probe.cam = camera;
		// The mouse sits at the screen center, and the unrotated camera at the origin looks along
		// +z toward the target at z 10. A blocker placed at z 5 is hit first, so the probe then
		// prints its miss message.
		Input.SetMousePosition(new Vector3(Screen.width / 2f, Screen.height / 2f, 0f));
		Assert.Contains("hit", Console(() => EngineLoop.RunFrame()));

		Place<BoxCollider>("Blocker").transform.position = new Vector3(0f, 0f, 5f);
		Assert.Contains("NONONONONONO", Console(() => EngineLoop.RunFrame()));
	}

	// Job 80
	[Fact]
	public void TheLoadProbesRequestTheTestSceneAndTellWhileItLoads()
	{
		// The registered level builds a PrintTest at (2, 1.5, 0.125) when it loads. In the first
		// frame the loader requests the level and the loading probe reports; in the next frame the
		// printer prints its position.
		EngineLoop.RegisterLevel("PrefabTest2", () => Place<PrintTest>("Printer").transform.position = new Vector3(2f, 1.5f, 0.125f));
		Place<LoadScene>("Loader");
		Place<IsApplicationLoading>("Loading Probe");
		var output = Console(() => EngineLoop.RunFrame());
		Assert.Contains("loadscene", output);
		Assert.Contains("LOADING", output);
		Assert.Equal("PrefabTest2", Application.loadedLevelName);
		Assert.Contains("(2.0, 1.5, 0.125)", Console(() => EngineLoop.RunFrame()));
	}

	// Job 81
	[Fact]
	public void TheRenameProbeRenamesTheTypedObject()
	{
		var typ = Place<Typ>("Typ");
		Place<Test>("Test").type = typ;
		// The probe prints the typed object's name before and after renaming it.
		var output = Console(() => EngineLoop.RunFrame());
		Assert.Contains("Test : Typ", output);
		Assert.Contains("Test : Keks", output);
		Assert.Equal("Keks", typ.gameObject.name);
	}

	[Fact]
	public void TheThrowRigPlaysTheThrowThenTheSuccessAndThenSwapsInTheRope()
	{
		var rig = Place("Thrower");
		// The rig is inactive during wiring, so the thrower finds its animation, rope, end and
		// rotation behaviour when it activates.
		rig.SetActive(false);
		var throwing = Place<Animation>("Throw Animation", rig);
		throwing["FlyRope"].clip.length = 0.5f;
		throwing["SuccessRope"].clip.length = 0.3f;
		var rope = Place("Rope", rig);
		rope.AddComponent<Rigidbody>();
		var quickRope = rope.AddComponent<QuickRope2>();
		var thrower = rig.AddComponent<TestThrower>();
		thrower.animthrow = throwing;
		thrower.connectRope = rope;
		thrower.connectedRope = quickRope;
		thrower.end = Place<Rigidbody>("Rope End", rig);
		quickRope.ropeEnd = thrower.end.gameObject;
		thrower.rotationBehaviour = rig.AddComponent<PlaneTakeRotationBehaviour>();
		rig.SetActive(true);

		// R starts the throw. After two frames FlyRope plays and the rope is hidden. After
		// FlyRope's 0.5 s, SuccessRope plays. 0.4 s later, past SuccessRope's 0.3 s, the rope is
		// shown, the animation object is hidden, and the rope and its end are made kinematic, with
		// the end moving at (0, 1, 0).
		Input.PressKey(KeyCode.R);
		EngineLoop.RunFrames(2);
		Assert.True(throwing["FlyRope"].enabled && !rope.activeSelf);
		EngineLoop.RunSeconds(0.5f);
		Assert.True(throwing["SuccessRope"].enabled);
		EngineLoop.RunSeconds(0.4f);
		Assert.True(rope.activeSelf && !throwing.gameObject.activeSelf);
		Assert.True(quickRope.rigidbody.isKinematic && thrower.end.isKinematic);
		Assert.Equal(new Vector3(0f, 1f, 0f), thrower.end.velocity);
	}
}
