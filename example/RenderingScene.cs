/*
 * Builds the rendering part of the scene in one pass and reports on it after the engine loop.
 * BuildRendering keeps the pieces that ReportRendering reads in static fields. The camera, pool
 * and ship objects stay inactive while their components are added and wired, then are switched on,
 * so those components wake with their fields already set. Three nested components act in place of
 * engine steps: FrameRendering draws cameras at each frame's end, FlashCounter tallies lightning
 * copies, and RenderingCutsceneStarter fires the cutscene trigger. A Windows Forms timer closes
 * the native message box and records its caption.
 */
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// The rendering part of the scene: the ocean with its grid, reflection and the influence of a
/// boat, the weather, the camera's image effects, a cutscene that ends with a screenshot, a web link
/// and a native message, the ripple pool and a merged ship.
/// </summary>
public static partial class Program
{
	static Camera renderingCamera;
	static Water renderingWater;
	static Rigidbody renderingBoat;
	static Camera renderingInfluenceCamera;
	static RenderTextureRenderer renderingGrid;
	static RainDropletImageEffect renderingRain;
	static BlurEffect renderingBlur;
	static ThunderAndLightning renderingWeather;
	static PlayAnimatorCommand renderingCutscene;
	static UITexture renderingScreenshot;
	static MeshWater renderingPool;
	static GameObject renderingShip;
	/// <summary>
	/// Stays "none" unless the timer below finds and closes an open form.
	/// </summary>
	static string renderingMessageBox = "none";
	/// <summary>
	/// Raised once in each FlashCounter.Start.
	/// </summary>
	static int renderingFlashes;

	/// <summary>
	/// The engine's part: every camera given renders once a frame, at its end, like the engine's
	/// render step.
	/// </summary>
	class FrameRendering : MonoBehaviour
	{
		public Camera[] cameras;

		/// <summary>
		/// The coroutine never ends. Each pass waits for the end of the frame, after all Updates,
		/// before rendering, so the cameras draw the state that frame produced.
		/// </summary>
		IEnumerator Start()
		{
			while (true)
			{
				yield return new WaitForEndOfFrame();
				// The influence camera is disabled at creation, so this explicit Render is what
				// fills its target texture each frame.
				foreach (Camera camera in cameras)
					camera.Render();
			}
		}
	}

	/// <summary>
	/// Counts the flashes the weather spawns (they leave again when their thunder has rolled).
	/// </summary>
	class FlashCounter : MonoBehaviour
	{
		/// <summary>
		/// Start runs once per instance, and not at all while its object is inactive. The template
		/// under the inactive Prefabs object therefore does not count itself, but each active copy
		/// counts once.
		/// </summary>
		void Start()
		{
			renderingFlashes++;
		}
	}

	static void BuildRendering(GameObject level)
	{
		var sun = Place("Sun", level).AddComponent<DirectionalSun>();
		// A pitch of 40 degrees down and a yaw of 120 degrees.
		sun.transform.rotation = Quaternion.Euler(40f, 120f, 0f);
		sun.GetComponent<Light>().color = new Color(1f, 0.9f, 0.7f, 1f);
		var config = Place("Water Config", level).AddComponent<WaterConfig>();
		config.distortParams = new WaterConfig.DistortParams();
		config.invFadeParemeter = new WaterConfig.InvFadeParemeter();

		// The ocean: projected grid, grid texture, reflection.
		var ocean = Place("Ocean", level);
		ocean.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Ocean"));
		var projectedGrid = ocean.AddComponent<ProjectedGrid>();
		projectedGrid.useProjector = true;
		projectedGrid.projectorElevation = 20f;
		var dynamicGrid = ocean.AddComponent<DynamicGrid>();
		dynamicGrid.sizeX = 64;
		dynamicGrid.sizeY = 32;
		// The GetComponent expects a ReflectionCameraConfig to be present once
		// ReflectionTextureRenderer is on the ocean, since none is added here. A mask of -1 has
		// every bit set.
		ocean.AddComponent<ReflectionTextureRenderer>().GetComponent<ReflectionCameraConfig>().cullingMaskFilter = -1;
		renderingGrid = Place("Grid Texture", ocean).AddComponent<RenderTextureRenderer>();
		renderingGrid.material = new Material(Shader.Find("Grid"));
		renderingWater = ocean.AddComponent<Water>();
		renderingWater.gridTextureRenderer = renderingGrid;

		// The game camera with its effects; its slot wants reflections.
		var view = Place("Game Camera", level);
		// While the object is inactive, the components added below do not receive Awake or
		// OnEnable; they get them at SetActive(true), after all the fields are assigned.
		view.SetActive(false);
		renderingCamera = view.AddComponent<Camera>();
		view.transform.position = new Vector3(0f, 8f, -25f);
		view.transform.LookAt(Vector3.zero);
		var slot = view.AddComponent<CameraSetupSlot>();
		slot.reflections = true;
		view.AddComponent<RTCamera>().slot = slot;
		var grading = view.AddComponent<RTColorCorrection>();
		grading.curShader = Shader.Find("ColorCorrection");
		grading.saturationAmount = 0.8f;
		var drops = Place("Rain Droplet Camera", level).AddComponent<Camera>();
		// Disabled so that it does not render on its own.
		drops.enabled = false;
		renderingRain = view.AddComponent<RainDropletImageEffect>();
		renderingRain.active3dCamera = renderingCamera;
		renderingRain.rainDropletCam = drops;
		renderingRain.rainMaterial = new Material(Shader.Find("RainDroplets"));
		renderingRain.sun = sun.GetComponent<Light>();
		renderingBlur = view.AddComponent<BlurEffect>();
		// Starts off. ReportRendering prints whether it ended up enabled.
		renderingBlur.enabled = false;
		view.SetActive(true);

		// A boat drags its influence zone across the water.
		var boat = Place("Boat", level);
		renderingBoat = boat.AddComponent<Rigidbody>();
		renderingBoat.useGravity = false;
		renderingBoat.velocity = new Vector3(3f, 0f, 1f);
		var zone = Place("Influence", boat).AddComponent<Zone>();
		zone.size = new Vector3(60f, 8f, 30f);
		// A child of the zone, which is a child of the boat, so the camera travels with the boat's
		// velocity of (3, 0, 1).
		renderingInfluenceCamera = Place("Influence Camera", zone.gameObject).AddComponent<Camera>();
		renderingInfluenceCamera.enabled = false;
		renderingInfluenceCamera.gameObject.AddComponent<OrthoCamera>();
		var influence = zone.gameObject.AddComponent<WaterInfluenceTexture>();
		influence.influenceCamera = renderingInfluenceCamera;
		influence.influenceMaterial = new Material(Shader.Find("Influence"));
		// One RenderTexture is shared by the camera and the influence component. Its 128 x 64 size
		// has aspect 2, as does the zone's 60 x 30 footprint.
		influence.influenceRenderTexture = renderingInfluenceCamera.targetTexture = new RenderTexture(128, 64, 0);

		// The array is set right after AddComponent, before Start runs in a later frame and first
		// reads it.
		Place("Frame Rendering", level).AddComponent<FrameRendering>().cameras = new[] { renderingCamera, renderingInfluenceCamera };

		// Weather: lightning from a prefab, fog, the atmosphere over the camera.
		var prefabs = Place("Prefabs", level);
		// Never switched on here, so the Lightning template's components stay asleep.
		prefabs.SetActive(false);
		var flash = Place("Lightning", prefabs);
		flash.AddComponent<Light>();
		flash.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Flash"));
		flash.AddComponent<AudioSource>();
		flash.AddComponent<LightningInstance>();
		flash.AddComponent<Lifecycle>();
		flash.AddComponent<FlashCounter>();
		renderingWeather = Place("Weather", level).AddComponent<ThunderAndLightning>();
		renderingWeather.lightningPrefabs = new[] { flash };
		// A 4 s clip at 22050 Hz, which is 88200 samples.
		renderingWeather.lightningSounds = new[] { new AudioClip { length = 4f, frequency = 22050 } };
		renderingWeather.minTimeBetweenFlashes = 0.5f;
		renderingWeather.maxTimeBetweenFlashes = 1f;
		renderingWeather.active3dCamera = renderingCamera;
		var fog = Place("Fog", level).AddComponent<FogController>();
		fog.fogEnabled = true;
		fog.light = sun.GetComponent<Light>();
		fog.fogColorFromLightFactor = new Color(0.2f, 0.2f, 0.2f, 0f);
		Place("Atmosphere", level).AddComponent<AtmosphereFollow>().followCamera = renderingCamera;

		// A cutscene; when it is over: blur, a screenshot, the studio's page and a native message.
		AnimatorTimeline.SetTakeLength("Harbour Intro", 1f);
		var cutscene = Place("Cutscene", level);
		renderingCutscene = Place("1 Play Intro", cutscene).AddComponent<PlayAnimatorCommand>();
		renderingCutscene.takeName = "Harbour Intro";
		renderingCutscene.waitForFinish = true;
		var blur = Place("2 Blur", cutscene).AddComponent<EnableBlurCommand>();
		blur.blur = renderingBlur;
		// This enables the EnableBlurCommand component itself; renderingBlur stays disabled here.
		blur.enabled = true;
		renderingScreenshot = Place("Screenshot", level).AddComponent<UITexture>();
		Place("3 Screenshot", cutscene).AddComponent<TakeScreenshotCommand>().screenshot = renderingScreenshot;
		Place("4 Link", cutscene).AddComponent<OpenWebLinkCommand>();
		var message = Place("5 Message", cutscene).AddComponent<NativeMessageCommand>();
		message.title = "Harbour";
		message.message = "The intro is over.";
		message.ok = "Ok";
		cutscene.AddComponent<RTTrigger>();
		// The starter's Start calls Execute on this trigger, so the reference has to be set before
		// that first frame.
		Place("Start Cutscene", level).AddComponent<RenderingCutsceneStarter>().trigger = cutscene.GetComponent<RTTrigger>();

		// The native box would wait for a player: it is answered as soon as it shows.
		var answer = new System.Windows.Forms.Timer { Interval = 200 };
		// A Windows Forms timer raises Tick from the thread's message loop, such as the one a
		// modal box runs, every 200 ms. Only the first open form is handled; the break ends the
		// enumeration, because closing a form removes it from OpenForms while it is being
		// enumerated.
		answer.Tick += (sender, args) =>
		{
			foreach (System.Windows.Forms.Form box in System.Windows.Forms.Application.OpenForms)
			{
				renderingMessageBox = "\"" + box.Text + "\"";
				box.Close();
				break;
			}
		};
		// Ticks that find no open form leave renderingMessageBox unchanged.
		answer.Start();

		// The ripple pool, and a ship whose parts are merged into one mesh.
		Place("Terrain", level).AddComponent<Terrain>();
		var pool = Place("Ripple Pool", level);
		pool.transform.position = new Vector3(50f, 0f, 50f);
		// Inactive while the collider, grid, renderer and MeshWater are added, for the same reason
		// as the camera.
		pool.SetActive(false);
		pool.AddComponent<BoxCollider>();
		var poolGrid = pool.AddComponent<DynamicGrid>();
		poolGrid.sizeX = 31;
		poolGrid.sizeY = 31;
		pool.AddComponent<MeshRenderer>();
		renderingPool = pool.AddComponent<MeshWater>();
		pool.SetActive(true);

		renderingShip = Place("Merged Ship", level);
		renderingShip.SetActive(false);
		foreach (var part in new[] { "Hull", "Deck", "Mast" })
		{
			var filter = Place(part, renderingShip).AddComponent<MeshFilter>();
			// Each part gets a 2 x 2 DynamicGrid on its own object.
			filter.gameObject.AddComponent<DynamicGrid>().sizeX = 2;
			filter.GetComponent<DynamicGrid>().sizeY = 2;
			filter.gameObject.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Ship"));
		}
		renderingShip.AddComponent<MeshMerger>().meshFilters = new MeshFilter[0];
		renderingShip.SetActive(true);
	}

	/// <summary>
	/// Starts the cutscene in the first frame, as a level's start trigger would.
	/// </summary>
	class RenderingCutsceneStarter : MonoBehaviour
	{
		public RTTrigger trigger;

		void Start()
		{
			trigger.Execute();
		}
	}

	static void ReportRendering()
	{
		// The material on the ocean's MeshRenderer. The shader properties read below have to be
		// set on it by the ocean components during the run.
		var material = renderingWater.renderer.sharedMaterial;
		// The cast to Vector3 drops the w component of SunDir.
		Console.WriteLine("  ocean: Gerstner amplitudes {0}, sun direction {1}, grid {2} (texture {3}x{4}), keyword HQ {5}",
			material.GetVector("_GAmplitude"), (Vector3)material.GetVector("SunDir"), material.GetVector("GridSize"),
			renderingGrid.getTexture().width, renderingGrid.getTexture().height, Shader.IsKeywordEnabled("WATER_HQ"));
		var reflection = material.GetTexture("_ReflectionTex");
		Console.WriteLine("  ocean: reflection texture {0}", reflection ? reflection.width + "x" + reflection.height : "none");
		// The visible width is 2 × orthographicSize × aspect and the height is 2 ×
		// orthographicSize. For example, a size of 15 with aspect 2 prints 60 x 30.
		Console.WriteLine("  boat at {0}, its influence camera at {1}, orthographic over {2:0} x {3:0}",
			renderingBoat.position, renderingInfluenceCamera.transform.position,
			2f * renderingInfluenceCamera.orthographicSize * renderingInfluenceCamera.aspect, 2f * renderingInfluenceCamera.orthographicSize);
		var buffer = renderingRain.rainMaterial.GetTexture("_DropBuffer");
		Console.WriteLine("  image effects: rain drop buffer {0}, blur on {1}", buffer ? buffer.width + "x" + buffer.height : "none", renderingBlur.enabled);
		Console.WriteLine("  weather: {0} lightning flashes, fog colour {1}", renderingFlashes, RenderSettings.fogColor);
		Console.WriteLine("  cutscene finished: {0}; screenshot {1}; opened {2}; native message box {3}",
			renderingCutscene.finished, renderingScreenshot.mainTexture ? renderingScreenshot.mainTexture.width + "x" + renderingScreenshot.mainTexture.height : "none",
			Application.LastOpenedURL, renderingMessageBox);
		// Starts at 0, so a pool whose vertices are all below zero prints 0.00.
		float top = 0f;
		foreach (var vertex in renderingPool.GetComponent<MeshFilter>().sharedMesh.vertices)
			top = Mathf.Max(top, vertex.y);
		Console.WriteLine("  ripple pool: highest wave {0:0.00}", top);
		var merged = renderingShip.GetComponent<SkinnedMeshRenderer>();
		Console.WriteLine("  merged ship: {0} vertices on {1} bones", merged.sharedMesh.vertexCount, merged.bones.Length);
	}
}
