/*
 * Holds the tunable water-shading settings for a scene and copies them into a material's shader
 * properties. Enabling the component publishes it through the static Instance and, when a
 * Water.Instance exists, picks up that object's ProjectedGrid. Every Update then pushes
 * projGridCamDirMinY into that grid, and in debug builds while playing, PageUp, PageDown, Home and
 * End change a private height multiplier. setMaterialParameters is the single path from these
 * fields to a material: it packs nested settings and the four Gerstner waves into vectors, clamps
 * the octave counts in place, and reads Water.Instance for octave scaling, so Water.Instance must
 * be set before it is called.
 */
using UnityEngine;
using System;

public class WaterConfig : RTBase
{
	/// <summary>
	/// Static handle to the most recently enabled config; set in OnEnable and cleared in OnDestroy
	/// only if it still points at this object.
	/// </summary>
	public static WaterConfig Instance;
	/// <summary>
	/// Filled from Water.Instance's GameObject on enable when Water.Instance exists; otherwise it
	/// keeps whatever was assigned. Update writes camDirMinY into it each frame only while it is
	/// non-null.
	/// </summary>
	public ProjectedGrid projectedGrid;

	public void OnWillRenderObject() {}

	/// <summary>
	/// Four floats that setMaterialParameters sends together, in declaration order, as the xyzw of
	/// the DistortParams vector.
	/// </summary>
	[Serializable]
	public class DistortParams
	{
		public float bumpWaves = 1.44f;
		public float reflection = 0.2428571f;
		public float fresnelPower = 1.853064f;
		public float fresnelBias = -0.5314285f;
	}
	public DistortParams distortParams;

	/// <summary>
	/// Sent as the InvFadeParemeter vector, but not in declaration order: x is edge, y shoreFoam, z
	/// waveFadeoutDistance and w waveheightExtinction. Reordering the fields here does not change
	/// the shader mapping.
	/// </summary>
	[Serializable]
	public class InvFadeParemeter
	{
		public float waveheightExtinction = 0.0f;
		public float edge = 0.2189655f;
		public float shoreFoam = 0.1594483f;
		public float waveFadeoutDistance = 1000f;
	}
	public InvFadeParemeter invFadeParemeter;

	public float fresnelScale = 0.6571428f;
	public Color refractionColor = new Color(0.15f, 0.27f, 0.3f, 0.82f);
	public Color reflectionColor = new Color(0.58f, 0.68f, 0.76f, 0.43f);
	public Color specularColor = new Color(0.91f, 0.91f, 0.91f, 1.0f);
	public Color extinctionColor = new Color(0.15f, 0.03f, 0.01f, 0.0f);
	public Color splashParticlesColor = new Color(1.0f, 1.0f, 1.0f, 1.0f);

	public float sunShininess = 313.21f;

	public float amplitudeSideways = 0;
	public float amplitude = 10.0f;

	/// <summary>
	/// Copied to projectedGrid.camDirMinY on every Update, so changes made at runtime reach the
	/// grid on the next frame.
	/// </summary>
	public float projGridCamDirMinY = 1.0f;

	public float gerstnerIntensity = 1.671429f;
	public float gerstnerFactor = 0;
	public float influenceFactor = 0;

	/// <summary>
	/// When steepness times either wind value is positive, setMaterialParameters forbids a partial
	/// noiseOctavesVertexOnly; a product of zero, such as with steepness 0, allows it.
	/// </summary>
	public float steepness = 0f;
	public float steepnessWindFacing = 0f;
	public float steepnessWindAverted = 0;

	/// <summary>
	/// One of four waves whose matching fields are packed across waves: setMaterialParameters sends
	/// wave 1 to x, wave 2 to y, wave 3 to z and wave 4 to w of _GAmplitude, _GFrequency,
	/// _GSteepness and _GSpeed.
	/// </summary>
	[Serializable]
	public class GerstnerWave
	{
		public float amplitude;
		public float frequency;		// 1 / wavelength
		public float steepness;
		public float speed;
		/// <summary>
		/// Split into two components. Waves 1 and 2 share _GDirectionAB as (x1, y1, x2, y2), and
		/// waves 3 and 4 share _GDirectionCD the same way.
		/// </summary>
		public Vector2 direction;
		public GerstnerWave(float amplitude, float frequency, float steepness, float speed, Vector2 direction)
		{
			this.amplitude = amplitude;
			this.frequency = frequency;
			this.steepness = steepness;
			this.speed = speed;
			this.direction = direction;
		}
	}

	public GerstnerWave gerstnerWave1 = new GerstnerWave(0.14f,0.5f,7f,-3f,new Vector2(0.4691436f,0.3540513f));
	public GerstnerWave gerstnerWave2 = new GerstnerWave(0.76f,0.38f,2f,2f,new Vector2(-0.2f,0.1f));
	public GerstnerWave gerstnerWave3 = new GerstnerWave(0.175f,0.59f,6f,1f,new Vector2(0.7033888f,-0.6799999f));
	public GerstnerWave gerstnerWave4 = new GerstnerWave(0.225f,0.6f,2f,3f,new Vector2(0.7175735f,-0.2f));

	/// <summary>
	/// Two bump layers packed the same way: BumpTiling holds (bump1.x, bump1.y, bump2.x, bump2.y),
	/// and BumpDirection holds both directionAndSpeed vectors in that order.
	/// </summary>
	[Serializable]
	public class Bump
	{
		public Vector2 tiling;
		public Vector2 directionAndSpeed;
		public Bump(Vector2 tiling, Vector2 directionAndSpeed)
		{
			this.tiling = tiling;
			this.directionAndSpeed = directionAndSpeed;
		}
	}
	public Bump bump1 = new Bump(new Vector2(0.12f,0.07f), new Vector2(57.5f,44.7f));
	public Bump bump2 = new Bump(new Vector2(0.08f,0.06f), new Vector2(51.6f,-40f));

	// HeightMap
	public float waterHeightFactor = 1.0f;
	public float waterHeightBorderLookupRange = 0.8f;

	/// <summary>
	/// Private and unserialized, so it starts at 1 on each load. Only the debug keys in Update
	/// change it, and it multiplies waterHeightFactor when sent.
	/// </summary>
	float waterHeightFactorDebug = 1.0f;
	
	// Water Normal
	public float normalDelta = 0.1f;
	public float normalFactor = 1.0f;

	// Water Foam
	public float waterFoamFactor = 2.0f;
	public float waterFoamMinAlpha = 0.2f;
	public float waterFoamAlphaFactor = 1.0f;
	public Color waterFoamAmbientFactor = Color.white;
	public Color waterFoamBaseColor = Color.black;
	public Vector4 waterFoamNoise = new Vector4(0.005f,0.002f,1.0f,0.0f);
	public Vector4 whitecapMinHeight = new Vector4(200f,200f,0f,0f);
	public Vector4 whitecapHeightRange = new Vector4(122.5f,34.79f,0f,0f);
	public Vector4 waterFoamBeachRange = new Vector4(0.57f,0.55f,0.07f,0.06f);
	public Vector4 waterFoamBeachFactor = new Vector4(0.49f,0.46f,0f,0f);


	// Water Influence
	public int noiseOctaves = 16;
	public int noiseOctavesVertexOnly = 0;
	public float noiseOctavesVertexOffset = 0.71f;
	public float noiseOctavesVertexScale = 0.26f;
	public float noiseFrequency = 0.01f;
	public float noiseAmplitude = 4f;
	public float noiseLacunarity = 1.38f;
	public float noisePersistence = 0.75f;
	public Vector4 noiseOffset = new Vector4(0f,0f,0f,0f);
	public Vector4 noiseScale = new Vector4(0.42f,1.0f,1.0f,1.0f);
	public Vector4 noiseAnimSpeed = new Vector4(0f,2.5f,4.61f,0.0f);
	public float noiseWindFactor = 1.0f;
	public float noiseFadeOutStart = 0f;	// 0 == eye level
	public float noiseFadeOutDistance = 1000f;
	public float noiseFadeOutDensity = 0.0f;
	public float noiseFadeOutDensityExp = 1.0f;
	public int detailNoiseOctaves = 1;
	public int detailNoiseOctavesVertexOnly = 0;
	public float detailNoiseOctavesVertexOffset = 0.71f;
	public float detailNoiseOctavesVertexScale = 0.26f;
	public float detailNoiseFrequency = 3.41f;
	public float detailNoiseAmplitude = 0.03f;
	public float detailNoiseLacunarity = 0.18f;
	public float detailNoisePersistence = 0.53f;
	public Vector4 detailNoiseOffset = new Vector4(0f,0f,0f,0f);
	public Vector4 detailNoiseScale = new Vector4(1.0f,1.0f,1.0f,1.0f);
	public Vector4 detailNoiseAnimSpeed = new Vector4(0f,1f,0f,0f);
	public float detailNoiseWindFactor = 1.0f;
	public float detailNoiseFadeOutStart = 0f;		// 0 == eye level
	public float detailNoiseFadeOutDistance = 100f;
	public float detailNoiseFadeOutDensity = 0.0f;
	public float detailNoiseFadeOutDensityExp = 1.0f;
	public float noiseFactor = 1.0f;
	public float detailNoiseFactorMin = 1.0f;
	public float detailNoiseFactorMax = 1.0f;
	public float WaterInfluenceHeightFadeRange = 0.8f;

	public Vector3 streamSpeed = Vector3.zero; // deprecated

	public float steepnessLookupDelta = 1f;

	public Vector3 noiseWorldOffset = new Vector3(-15000f, 0, -15000f);

	// Edge Blend
	public float edgeBlendDistortFactor = 3.55f;
	public float edgeBlendAlphaFactor = 0.5f;
	public float edgeBlendFresnelFactor = 1;

	/// <summary>
	/// Writes each setting to the material by property name, so each string must match the shader
	/// property exactly. Values changed since the last call, including the debug height multiplier,
	/// reach the material only when this runs again.
	/// </summary>
	public void setMaterialParameters(Material material)
	{
		material.SetVector("DistortParams", new Vector4(distortParams.bumpWaves,
		                                                distortParams.reflection,
		                                                distortParams.fresnelPower,
		                                                distortParams.fresnelBias));
		material.SetVector("InvFadeParemeter", new Vector4( invFadeParemeter.edge,
		                                                    invFadeParemeter.shoreFoam,
		                                                    invFadeParemeter.waveFadeoutDistance,
		                                                    invFadeParemeter.waveheightExtinction));
		material.SetFloat("FresnelScale", fresnelScale);
		material.SetColor("RefractionColor", refractionColor);
		material.SetColor("ReflectionColor", reflectionColor);
		material.SetColor("SpecularColor", specularColor);
		material.SetColor("ExtinctionColor", extinctionColor);
		material.SetFloat("SunShininess", sunShininess);

		material.SetFloat("_GerstnerIntensity", gerstnerIntensity);
		material.SetVector("_GAmplitude", new Vector4(gerstnerWave1.amplitude,
		                                              gerstnerWave2.amplitude,
		                                              gerstnerWave3.amplitude,
		                                              gerstnerWave4.amplitude));
		material.SetVector("_GFrequency", new Vector4(gerstnerWave1.frequency,
		                                              gerstnerWave2.frequency,
		                                              gerstnerWave3.frequency,
		                                              gerstnerWave4.frequency));
		material.SetVector("_GSteepness", new Vector4(gerstnerWave1.steepness,
		                                              gerstnerWave2.steepness,
		                                              gerstnerWave3.steepness,
		                                              gerstnerWave4.steepness));
		material.SetVector("_GSpeed", new Vector4(gerstnerWave1.speed,
		                                          gerstnerWave2.speed,
		                                          gerstnerWave3.speed,
		                                          gerstnerWave4.speed));
		material.SetVector("_GDirectionAB", new Vector4(gerstnerWave1.direction.x,
		                                                gerstnerWave1.direction.y,
		                                                gerstnerWave2.direction.x,
		                                                gerstnerWave2.direction.y));
		material.SetVector("_GDirectionCD", new Vector4(gerstnerWave3.direction.x,
		                                                gerstnerWave3.direction.y,
		                                                gerstnerWave4.direction.x,
		                                                gerstnerWave4.direction.y));

		material.SetVector("BumpTiling", new Vector4(bump1.tiling.x,
		                                             bump1.tiling.y,
		                                             bump2.tiling.x,
		                                             bump2.tiling.y));
		material.SetVector("BumpDirection", new Vector4(bump1.directionAndSpeed.x,
		                                                bump1.directionAndSpeed.y,
		                                                bump2.directionAndSpeed.x,
		                                                bump2.directionAndSpeed.y));

		// Product of the serialized factor and the debug multiplier; for example, 1.0 after two
		// PageUp presses sends 1.21, and after End it sends 0.
		material.SetFloat("WaterHeightFactor", waterHeightFactor * waterHeightFactorDebug);
		material.SetFloat("WaterHeightBorderLookupRange", waterHeightBorderLookupRange);
		
		material.SetFloat("NormalDelta", normalDelta);
		material.SetFloat("NormalFactor", normalFactor);

		material.SetFloat("WaterFoamFactor", waterFoamFactor);
		material.SetFloat("WaterFoamMinAlpha", waterFoamMinAlpha);
		material.SetFloat("WaterFoamAlphaFactor", waterFoamAlphaFactor);
		material.SetColor("WaterFoamAmbientFactor", waterFoamAmbientFactor);
		material.SetColor("WaterFoamBaseColor", waterFoamBaseColor);
		material.SetVector("WaterFoamNoise", waterFoamNoise);
		material.SetVector("WhitecapMinHeight", whitecapMinHeight);
		material.SetVector("WhitecapHeightRange", whitecapHeightRange);
		material.SetVector("WaterFoamBeachRange", waterFoamBeachRange);
		material.SetVector("WaterFoamBeachFactor", waterFoamBeachFactor);
		
		// Clamps run in order: negative counts become 0, then the vertex-only count is capped at
		// the total. For example, 16 octaves with 20 vertex-only becomes 16, and -3 vertex-only
		// becomes 0.
		if(noiseOctaves < 0)
			noiseOctaves = 0;
		if(noiseOctavesVertexOnly < 0)
			noiseOctavesVertexOnly = 0;
		if(noiseOctavesVertexOnly > noiseOctaves)
			noiseOctavesVertexOnly = noiseOctaves;
		// A partial split is one strictly between 0 and noiseOctaves. With steepness 1 and
		// steepnessWindFacing 0.5 the product 0.5 is positive, so a value of 5 is logged and
		// raised to the full count of 16; both 0 and the full count pass untouched.
		if(noiseOctavesVertexOnly > 0 && noiseOctavesVertexOnly < noiseOctaves)
		{
			if(steepness * steepnessWindFacing > 0 || steepness * steepnessWindAverted > 0)
			{
				Debug.LogWarning("Partial NoiseOctavesVertexOnly not compatible with Steepness! noiseOctavesVertexOnly must be 0 or 'noiseOctaves'.");
				noiseOctavesVertexOnly = noiseOctaves;
			}
		}
		// Only the total is scaled by Water.Instance.noiseOctavesFactor, while the vertex-only
		// count is sent unscaled; with a factor of 0.5, 16 octaves are sent as 8. Water.Instance
		// is dereferenced here without a check.
		material.SetFloat("NoiseOctaves", noiseOctaves * Water.Instance.noiseOctavesFactor);
		material.SetFloat("NoiseOctavesVertexOnly", noiseOctavesVertexOnly);
		material.SetFloat("NoiseOctavesVertexOffset", noiseOctavesVertexOffset);
		material.SetFloat("NoiseOctavesVertexScale", noiseOctavesVertexScale);
		material.SetFloat("NoiseFrequency", noiseFrequency);
		material.SetFloat("NoiseAmplitude", noiseAmplitude);
		material.SetFloat("NoiseLacunarity", noiseLacunarity);
		material.SetFloat("NoisePersistence", noisePersistence);
		material.SetVector("NoiseOffset", noiseOffset);
		material.SetVector("NoiseScale", noiseScale);
		material.SetFloat("NoiseFadeOutStart", noiseFadeOutStart);
		material.SetFloat("NoiseFadeOutDistance", noiseFadeOutDistance);
		material.SetFloat("NoiseFadeOutDensity", noiseFadeOutDensity);
		material.SetFloat("NoiseFadeOutDensityExp", noiseFadeOutDensityExp);
		
		// Same clamping as the main noise octaves, but without the steepness check, so a partial
		// detail vertex-only count is always kept.
		if(detailNoiseOctaves < 0)
			detailNoiseOctaves = 0;
		if(detailNoiseOctavesVertexOnly < 0)
			detailNoiseOctavesVertexOnly = 0;
		if(detailNoiseOctavesVertexOnly > detailNoiseOctaves)
			detailNoiseOctavesVertexOnly = detailNoiseOctaves;
		material.SetFloat("DetailNoiseOctaves", detailNoiseOctaves * Water.Instance.detailNoiseOctavesFactor);
		material.SetFloat("DetailNoiseOctavesVertexOnly", detailNoiseOctavesVertexOnly);
		material.SetFloat("DetailNoiseOctavesVertexOffset", detailNoiseOctavesVertexOffset);
		material.SetFloat("DetailNoiseOctavesVertexScale", detailNoiseOctavesVertexScale);
		material.SetFloat("DetailNoiseFrequency", detailNoiseFrequency);
		material.SetFloat("DetailNoiseAmplitude", detailNoiseAmplitude);
		material.SetFloat("DetailNoiseLacunarity", detailNoiseLacunarity);
		material.SetFloat("DetailNoisePersistence", detailNoisePersistence);
		material.SetVector("DetailNoiseOffset", detailNoiseOffset);
		material.SetVector("DetailNoiseScale", detailNoiseScale);
		material.SetFloat("DetailNoiseFadeOutStart", detailNoiseFadeOutStart);
		material.SetFloat("DetailNoiseFadeOutDistance", detailNoiseFadeOutDistance);
		material.SetFloat("DetailNoiseFadeOutDensity", detailNoiseFadeOutDensity);
		material.SetFloat("DetailNoiseFadeOutDensityExp", detailNoiseFadeOutDensityExp);

		material.SetFloat("NoiseFactor", noiseFactor);
		material.SetFloat("DetailNoiseFactorMin", detailNoiseFactorMin);
		material.SetFloat("DetailNoiseFactorMax", detailNoiseFactorMax);

		material.SetFloat("GerstnerFactor", gerstnerFactor);
		material.SetFloat("InfluenceFactor", influenceFactor);
		material.SetFloat("WaterInfluenceHeightFadeRange", WaterInfluenceHeightFadeRange);

		material.SetFloat("Steepness", steepness);
		material.SetFloat("SteepnessLookupDelta", steepnessLookupDelta);
		material.SetFloat("SteepnessWindFacing", steepnessWindFacing);
		material.SetFloat("SteepnessWindAverted", steepnessWindAverted);
		
		material.SetFloat("EdgeBlendDistortFactor", edgeBlendDistortFactor);
		material.SetFloat("EdgeBlendAlphaFactor", edgeBlendAlphaFactor);
		material.SetFloat("EdgeBlendFresnelFactor", edgeBlendFresnelFactor);

		// Sends the two vectors declared at the end of the class unchanged.
		material.SetVector("Test", test);
		material.SetVector("TestProjGrid", testProjGrid);
	}

	/// <summary>
	/// Runs each time the component is enabled, so re-enabling an older config takes Instance back
	/// from a newer one.
	/// </summary>
	void OnEnable()
	{
		Instance = this;
		// Skipped when Water.Instance is not yet set, leaving projectedGrid at its assigned value;
		// the enable order of the two components decides which case happens.
		if(Water.Instance)
		{
			projectedGrid = Water.Instance.GetComponent<ProjectedGrid>();
		}
	}

	void Update()
	{
		if(projectedGrid)
		{
			projectedGrid.camDirMinY = projGridCamDirMinY;
		}
		// Debug.isDebugBuild is true in the editor as well, so these keys work in editor play mode
		// and development builds, but not in release players.
		if(Debug.isDebugBuild && Application.isPlaying)
		{
			if(Input.GetKeyDown(KeyCode.PageUp))
			{
				// Each PageUp press multiplies by 1.1 and each PageDown divides by 1.1, so one of
				// each returns to the prior value up to float rounding. Once End has set 0, both
				// keys leave it at 0 until Home restores 1.
				waterHeightFactorDebug *= 1.1f;
			}
			if(Input.GetKeyDown(KeyCode.PageDown))
			{
				waterHeightFactorDebug /= 1.1f;
			}
			if(Input.GetKeyDown(KeyCode.Home))
			{
				waterHeightFactorDebug = 1;
			}
			if(Input.GetKeyDown(KeyCode.End))
			{
				waterHeightFactorDebug = 0;
			}
		}
	}
	void OnDestroy()
	{
		// Cleared only when Instance is this object, so destroying an older config keeps a newer
		// one's reference.
		if(Instance == this)
			Instance = null;
	}
	/// <summary>
	/// Sent to the material as Test and TestProjGrid by setMaterialParameters.
	/// </summary>
	public Vector4 test = new Vector4(0,0,0,0);
	public Vector4 testProjGrid = new Vector4(0,0,0,0);
}
