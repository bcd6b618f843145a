/*
 * Drives a Unity water surface: each frame it advances two scrolling noise offsets by wind-scaled
 * speeds and sets the projected grid's height bound. It turns wind rotation, config scale and
 * those offsets into noise matrices, which are cached once per frame. Before the surface draws for
 * a camera, it pushes those matrices, the sun direction, config values and quality keywords into
 * the shaders and the object's material. It then renders the grid texture through the grid
 * renderer's material copy and binds it. A static Instance is set on enable and cleared on
 * destroy, when it also empties other classes' static containers.
 */
using UnityEngine;
using System;

[ExecuteInEditMode]
public class Water : RTBase
{	
	public Shader heightSensorShader;
	public bool debug = false;
	public bool edgeBlend = false;
	public float debugWaveWeight = 0.0f;
	public float debugFresnel = 0.0f;
	public float debugFoam = 0.0f;
	public float debugNormal = 0.0f;
	public float debugPerlinVertexOctaves = 0.0f;
	public float debugTransparency = 0.0f;
	public float sensorTimeOffset = 0.0f;
	public bool useGpuWaterHeightSensors = false;
	
	/// <summary>
	/// With ExecuteInEditMode, Update and the render callbacks also run in the editor, so the
	/// static Instance and the offsets change there too.
	/// </summary>
	public bool useCpuCalculationThread = true;

	public static Water Instance = null;
	
	private ReflectionTextureRenderer reflRenderer = null;
	public RenderTextureRenderer gridTextureRenderer = null;
	public RenderTextureRenderer waterHeightTextureRenderer = null;
	
    private DynamicGrid dynamicGrid = null;
    private ProjectedGrid grid = null;
    private DirectionalSun sun;
	
	public NoiseTexture noiseTexture = null;
	public WorldAlignedTexture waveWeightTexture = null;
	
	/// <summary>
	/// NonSerialized, so the accumulated offsets are not saved and start at zero whenever the
	/// object is loaded.
	/// </summary>
	[System.NonSerialized] public Vector4 noiseTimeOffset = Vector3.zero;
	[System.NonSerialized] public Vector4 detailNoiseTimeOffset = Vector3.zero;

    /// <summary>
    /// framesActive is incremented before it is compared, so with the default 5 the
    /// InitDisplacement flag is 1 on frames 1 to 4 after enabling and 0 from frame 5 on.
    /// </summary>
    public int influenceInitFrames = 5;
	private int framesActive = 0;
	
	public int quality = 2;

	public float noiseOctavesFactor = 1.0f;
	public float detailNoiseOctavesFactor = 1.0f;
	
	/// <summary>
	/// -1 never equals Time.frameCount, so the first call always builds the matrix instead of
	/// returning the identity default.
	/// </summary>
	private int noiseTransformFrame = -1;
	private Matrix4x4 noiseTransform = Matrix4x4.identity;
	
	private int detailNoiseTransformFrame = -1;
	private Matrix4x4 detailNoiseTransform = Matrix4x4.identity;
	
	void Awake()
	{
		// Forces a full collection first so that the logged memory figure excludes garbage already
		// waiting to be freed.
		System.GC.Collect();
		long memory = System.GC.GetTotalMemory(true);
		print("Water.Awake: Currently used Memory: "+memory);
		print("System Memory: "+SystemInfo.systemMemorySize);
		print("Graphics Memory: "+SystemInfo.graphicsMemorySize);
		print("Graphics Fillrate: "+SystemInfo.graphicsPixelFillrate);
		print("Time: "+System.DateTime.Now);
		print ("Szene: "+Application.loadedLevelName);
	}
	
	void OnEnable()
	{
		Instance = this;
		
		reflRenderer = GetComponent<ReflectionTextureRenderer>();
		
		sun = FindObjectOfType(typeof(DirectionalSun)) as DirectionalSun;
		
		grid = GetComponent<ProjectedGrid>();
		dynamicGrid = GetComponent<DynamicGrid>();
		
		// Restarting the count here makes the InitDisplacement window start again each time the
		// component is re-enabled.
		framesActive = 0;
		
		if (WaterConfig.Instance) {
    		WaterConfig.Instance.projectedGrid = GetComponent<ProjectedGrid>();
		}
	}
	
	void OnDisable()
	{
	}

	void Update()
	{
		framesActive++;
	
        Shader.SetGlobalFloat("InitDisplacement", framesActive < influenceInitFrames? 1 : 0);
        Shader.SetGlobalFloat("DisplaceWater", 1.0f);
        
		Shader.SetGlobalVector("FlowAcceleration", Vector4.zero);
		
		Wind wind = Wind.Instance;
		Quaternion ori = Wind.getWindRotation();
        float windPower = wind? wind.power : 1.0f;

		if (WaterConfig.Instance)
		{
			if (grid) {
				// The grid's height bound is the sum of both noise amplitudes plus the height
				// texture's maxHeight when that material exists, e.g. 1.5 + 0.5 + 2 = 4.
				float amplitude = WaterConfig.Instance.noiseAmplitude + WaterConfig.Instance.detailNoiseAmplitude;
				if (waterHeightTextureRenderer && waterHeightTextureRenderer.materialCopy)
					amplitude += waterHeightTextureRenderer.materialCopy.GetFloat("maxHeight");
					
				grid.amplitude = amplitude;
			
				grid.amplitudeSideways = 0.0f;
			}
			
			Vector4 noiseAnimSpeed = WaterConfig.Instance.noiseAnimSpeed;
			Vector4 detailNoiseAnimSpeed = WaterConfig.Instance.detailNoiseAnimSpeed;
			// Vector3.Scale drops the w component, and wind scales only x and z while y stays as
			// configured. For example, speed x 2 with windPower 1.5 and factor 1 gives 3.
			noiseAnimSpeed = Vector3.Scale(noiseAnimSpeed, new Vector3(windPower*WaterConfig.Instance.noiseWindFactor, 1.0f, windPower*WaterConfig.Instance.noiseWindFactor));
			detailNoiseAnimSpeed = Vector3.Scale(detailNoiseAnimSpeed, new Vector3(windPower*WaterConfig.Instance.detailNoiseWindFactor, 1.0f, windPower*WaterConfig.Instance.detailNoiseWindFactor));
			
			// Offsets only ever move against the speed. With x speed 3 and a 0.02 s frame, the x
			// offset falls by 0.06.
			noiseTimeOffset = noiseTimeOffset - noiseAnimSpeed*Time.deltaTime;
			detailNoiseTimeOffset = detailNoiseTimeOffset - detailNoiseAnimSpeed*Time.deltaTime;
		}
	}
	
	public Matrix4x4 getNoiseTransform(float timeOffset)
	{
		// The cache is keyed only on the frame, so later calls in the same frame get the first
		// call's matrix whatever timeOffset they pass.
		if (Time.frameCount == noiseTransformFrame)
			return noiseTransform;
	
		noiseTransformFrame = Time.frameCount;
	
		Wind wind = Wind.Instance;
		Quaternion ori = Wind.getWindRotation();
        float windPower = wind? wind.power : 1.0f;

		if (WaterConfig.Instance)
		{
			Vector4 noiseAnimSpeed = WaterConfig.Instance.noiseAnimSpeed;
			noiseAnimSpeed = Vector3.Scale(noiseAnimSpeed, new Vector3(windPower*WaterConfig.Instance.noiseWindFactor, 1.0f, windPower*WaterConfig.Instance.noiseWindFactor));
			// The built matrix first undoes the wind rotation, then applies noiseScale, then
			// translates by the offset minus speed times timeOffset, so noise axes follow the
			// wind.
			noiseTransform = Matrix4x4.TRS(Vector3.zero, Quaternion.Inverse(ori), Vector3.one);
			noiseTransform = Matrix4x4.Scale(WaterConfig.Instance.noiseScale)*noiseTransform;
			noiseTransform = Matrix4x4.TRS(noiseTimeOffset - noiseAnimSpeed*timeOffset, Quaternion.identity, Vector3.one)*noiseTransform;
			
			return noiseTransform;
		}
		
		// The identity is also stored with the frame number, so a missing config gives the
		// identity for the rest of the frame.
		noiseTransform = Matrix4x4.identity;
		return noiseTransform;
	}
	
	public Matrix4x4 getNoiseSlopeInverseTransform(float timeOffset)
	{
		Wind wind = Wind.Instance;
		Quaternion ori = Wind.getWindRotation();
        float windPower = wind? wind.power : 1.0f;

		if (WaterConfig.Instance)
		{
			Matrix4x4 noiseSlopeInverseTransform = Matrix4x4.identity;
			// The result is the wind rotation alone, the inverse of the rotation part of the noise
			// transform. It is rebuilt on every call without caching.
			noiseSlopeInverseTransform = Matrix4x4.TRS(Vector3.zero, ori, Vector3.one)*noiseSlopeInverseTransform;
			
			return noiseSlopeInverseTransform;
		}

		return Matrix4x4.identity;
	}
	
	public Matrix4x4 getDetailNoiseTransform(float timeOffset)
	{
		if (Time.frameCount == detailNoiseTransformFrame)
			return detailNoiseTransform;
	
		detailNoiseTransformFrame = Time.frameCount;
	
		Wind wind = Wind.Instance;
		Quaternion ori = Wind.getWindRotation();
        float windPower = wind? wind.power : 1.0f;

		if (WaterConfig.Instance)
		{
			Vector4 detailNoiseAnimSpeed = WaterConfig.Instance.detailNoiseAnimSpeed;
			detailNoiseAnimSpeed = Vector3.Scale(detailNoiseAnimSpeed, new Vector3(windPower*WaterConfig.Instance.detailNoiseWindFactor, 1.0f, windPower*WaterConfig.Instance.detailNoiseWindFactor));
			// Follows the same order as the coarse noise transform, using the detail scale, offset
			// and speed.
			detailNoiseTransform = Matrix4x4.TRS(Vector3.zero, Quaternion.Inverse(ori), Vector3.one);
			detailNoiseTransform = Matrix4x4.Scale(WaterConfig.Instance.detailNoiseScale)*detailNoiseTransform;
			detailNoiseTransform = Matrix4x4.TRS(detailNoiseTimeOffset - detailNoiseAnimSpeed*timeOffset, Quaternion.identity, Vector3.one)*detailNoiseTransform;
			
			return detailNoiseTransform;
		}
		
		detailNoiseTransform = Matrix4x4.identity;
		return detailNoiseTransform;
	}
	
	public Matrix4x4 getDetailNoiseSlopeInverseTransform(float timeOffset)
	{
		Wind wind = Wind.Instance;
		Quaternion ori = Wind.getWindRotation();
        float windPower = wind? wind.power : 1.0f;

		if (WaterConfig.Instance)
		{
			Matrix4x4 detailNoiseSlopeInverseTransform = Matrix4x4.identity;
			detailNoiseSlopeInverseTransform = Matrix4x4.TRS(Vector3.zero, ori, Vector3.one)*detailNoiseSlopeInverseTransform;
			
			return detailNoiseSlopeInverseTransform;
		}

		return Matrix4x4.identity;
	}
	
	public void SetMaterialProperties(Material material)
	{
        // These are global shader values shared by every material. Both the object material and
        // the grid material copy receive the same matrices.
        Shader.SetGlobalMatrix("NoiseTransform", getNoiseTransform(0.0f));
	    Shader.SetGlobalMatrix("NoiseTransformInv", getNoiseTransform(0.0f).inverse);
	    Shader.SetGlobalMatrix("NoiseSlopeInverseTransform", getNoiseSlopeInverseTransform(0.0f));
	    
	    Shader.SetGlobalMatrix("DetailNoiseTransform", getDetailNoiseTransform(0.0f));
	    Shader.SetGlobalMatrix("DetailNoiseSlopeInverseTransform", getDetailNoiseSlopeInverseTransform(0.0f));
		
        Shader.SetGlobalFloat("InitDisplacement", framesActive < influenceInitFrames? 1 : 0);

		if (gridTextureRenderer)
		{
			material.SetVector("GridSize", new Vector4(gridTextureRenderer.width, gridTextureRenderer.height,0,0));
		}

		// When no DirectionalSun was found on enable, the sun is taken to shine straight down.
		material.SetVector("SunDir", sun? sun.transform.forward : -Vector3.up);
		
		if (WaterConfig.Instance) {
			WaterConfig.Instance.setMaterialParameters(material);
		}
		
		// Debug and the three quality keywords are set so that only one is enabled at a time.
		if (debug) {
			Shader.EnableKeyword("WATER_DEBUG");
			Shader.DisableKeyword("WATER_LQ");
			Shader.DisableKeyword("WATER_MQ");
			Shader.DisableKeyword("WATER_HQ");
			material.SetFloat("debugWaveWeight", debugWaveWeight);
			material.SetFloat("debugFresnel", debugFresnel);
			material.SetFloat("debugFoam", debugFoam);
			material.SetFloat("debugNormal", debugNormal);
			material.SetFloat("debugPerlinVertexOctaves", debugPerlinVertexOctaves);
			material.SetFloat("debugTransparency", debugTransparency);
		}
		else {
			// A quality outside 0 to 2 matches no case, so the keywords keep whatever state they
			// were last given.
			switch (quality) {
				case 0: {
					Shader.DisableKeyword("WATER_DEBUG");
					Shader.EnableKeyword("WATER_LQ");
					Shader.DisableKeyword("WATER_MQ");
					Shader.DisableKeyword("WATER_HQ");
					break;
				}
				case 1: {
					Shader.DisableKeyword("WATER_DEBUG");
					Shader.DisableKeyword("WATER_LQ");
					Shader.EnableKeyword("WATER_MQ");
					Shader.DisableKeyword("WATER_HQ");
					break;
				}
				case 2: {
					Shader.DisableKeyword("WATER_DEBUG");
					Shader.DisableKeyword("WATER_LQ");
					Shader.DisableKeyword("WATER_MQ");
					Shader.EnableKeyword("WATER_HQ");
					break;
				}
			}
		}
	}
	
	public void OnWillRenderObject()
	{
		// Unity calls this once for each camera that renders the object, so Camera.current names
		// that camera.
		Material obj_mat = renderer.sharedMaterial;
		
		if (reflRenderer && reflRenderer.enabled) {
			RTCamera camScript = Camera.current.GetComponent<RTCamera>();
			// The reflection is rendered only for cameras that have an RTCamera whose slot has
			// reflections turned on. Other cameras keep the texture already bound.
			if (camScript && camScript.slot != null && camScript.slot.reflections) {
				// if reflections are not activated in the slot settings, then no reflection texture was rendered in RTMain; this is the re-use of an old one
				Texture refl = reflRenderer.RenderReflectionCameraFor(Camera.current);
				obj_mat.SetTexture("_ReflectionTex",refl);
			}
		}
		
		SetMaterialProperties(obj_mat);

		if (gridTextureRenderer)
		{
			gridTextureRenderer.EnsureMaterialCopy(); // done only if needed so WorldRelocation later doesn't change render textures
			if (grid) {
				// The grid update writes into the material copy, so the copy has to exist before
				// this call.
				grid.update(Camera.current, gridTextureRenderer.materialCopy);
				
				gridTextureRenderer.materialCopy.SetFloat("ProjectedGridInitialized", 1.0f);
			}
			
			SetMaterialProperties(gridTextureRenderer.materialCopy);
			
			if (dynamicGrid) {
				// The texture holds one texel per grid vertex, which is one more than the cell
				// count. For example, 64 by 32 cells gives a 65 by 33 texture.
				gridTextureRenderer.width = dynamicGrid.sizeX + 1;
				gridTextureRenderer.height = dynamicGrid.sizeY + 1;
			}
			
			gridTextureRenderer.Render();
			
			// The rendered grid is bound only after Render, so the surface reads this camera's
			// grid.
			obj_mat.SetTexture("_GridTex", gridTextureRenderer.getTexture());
		}
	}
	
	public void WorldRelocation(Vector3 offset) {
		// this is not really needed; we want the textures to be there rendered in every frame automatically
		// furthermore, the value rendered into the render textures shouldn't be moved (if so, the render texture must be cleared)
		// a better way is to move the transform (position) member of the materials copy
	}
	
	void OnDestroy()
	{
		Instance = null;
		
		Debug.Log("+++ Manual Clean of all static containers +++");
		// Clears static containers held by other classes so that their entries do not outlive this
		// water object.
		WaterHeightSensor.CleanUp();
		Command.CleanUp();
		RTTrigger.CleanUp();
		RTComponent.CleanUpStatics();
		PrefabTween.CleanUp();
		DynamicReferencesContainer.CleanUp();
		RaycastThread.CleanUp();
		
		// Runs last, after the static references above are cleared, so assets held only by those
		// containers can be unloaded.
		Resources.UnloadUnusedAssets();
	}
}
