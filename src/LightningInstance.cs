/*
 * Plays a short lightning flicker. Each Update alternates the material's alpha between zero and a
 * random flash strength, and sets the light's intensity from Perlin noise over time. After
 * lightFlashes visible flashes it hides the renderer, turns off the light and disables itself. The
 * light also goes off once the Lifecycle age passes maxLightDuration.
 */
using UnityEngine;

public class LightningInstance : RTBase
{
	public float maxFlashIntensity = 1f;
	public float maxLightIntensity = 1;
	public float minFlashIntensity = 0;
	public float minLightIntensity = 0;
	
	public int lightFlashes = 10;
	public float maxLightDuration = 0.1f;
	
	private bool lightningSwitch;
	private int lightningCount;
	
	private Lifecycle life;

	// Use this for initialization
	public void Start ()
	{
	    lightningSwitch = true;
	    lightningCount = 0;
		life = GetComponent<Lifecycle>();
	}
    	

	// Update is called once per frame
	public void Update ()
	{
		Light tmpLight = GetComponent<Light>();
        // Sampling one row of Perlin noise at Time.time gives a smoothly varying blend factor;
        // Lerp clamps it, so the intensity stays within the two limits.
        float tmpUsePerlin = Mathf.PerlinNoise(0, Time.time);
        tmpLight.intensity = Mathf.Lerp(minLightIntensity, maxLightIntensity,tmpUsePerlin);


		
		if(lightningSwitch)
		{
			renderer.material.SetColor ("_Color",new Color(1,1,1,0));
			lightningSwitch = false;
		}
		else
		{
			renderer.material.SetColor ("_Color",new Color(1,1,1,Random.Range(minFlashIntensity,maxFlashIntensity)));
			lightningSwitch = true;
			lightningCount++;
		}
		
		// Only the visible half of each on/off pair is counted, so lightFlashes 10 ends after 20
		// Updates.
		if(lightningCount == lightFlashes)
		{
			renderer.material.SetColor ("_Color",new Color(1,1,1,0));
			renderer.enabled = false;
			lightningCount = 0;
			tmpLight.enabled = false;
			enabled = false;
		}
		
		if(tmpLight.enabled && life && life.GetAge() > maxLightDuration)
			tmpLight.enabled = false;
	}
	
	void OnDestroy()
	{
		// Reading renderer.material gives this object its own copy of the material, which is freed
		// here.
		Destroy(renderer.material);
	}
}
