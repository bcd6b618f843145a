/*
 * Copies its fog and ambient settings into the global render settings on every Update, also in the
 * editor, so values written there elsewhere are overwritten each frame. When a light is obtained,
 * the fog colour gains the light's colour multiplied channel by channel by
 * fogColorFromLightFactor; the default of black adds nothing.
 */
using UnityEngine;

[ExecuteInEditMode()] 
public class FogController : MonoBehaviour
{
    public bool fogEnabled = false;

    public Color fogColor = Color.gray;

    public FogMode fogMode = FogMode.Exponential;

    public float fogDensity = 0.01f;

    public float fogStartDistance = 100;
    public float fogEndDistance = 1000;

    public Color ambientLightColor = Color.black;
    
    public Light light;

	public Color fogColorFromLightFactor = Color.black;
	
    void Update () 
    {
        RenderSettings.fog = fogEnabled;
        RenderSettings.fogColor = fogColor;
        RenderSettings.fogMode = fogMode;
        RenderSettings.fogDensity = fogDensity;
        RenderSettings.fogStartDistance = fogStartDistance;
        RenderSettings.fogEndDistance = fogEndDistance;
        RenderSettings.ambientLight = ambientLightColor;
		
		Light tmpLight = Ref.get(light);
		
		if(tmpLight)
			RenderSettings.fogColor += tmpLight.color * fogColorFromLightFactor;
    }
}
