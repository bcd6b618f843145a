/*
 * Feeds a cloud shader. Each time it is enabled, it builds a 128x128 random RGBA noise texture and
 * binds it to the renderer's shared material. Each LateUpdate it pushes sun colour, sun height,
 * storm centre, view distance, speed, scaled time and cover. Because the shared material is
 * written, every renderer using that material sees these values. The texture is released before
 * each rebuild and on destroy.
 */
using UnityEngine;

public class RTRainCloudLayer : RTBase
{
    public Vector3 speed = new Vector3(0.3f, 0.3f, 0.3f);
    
    public Vector3 activeRainPosition;
    
    public Light sun;

    public float viewDistance = 10.0f;

    public float rainCover = -3.0f;
    
    private Texture2D noiseTexture;

    public void OnEnable()
    {
        // Makes a new random texture on every enable and frees the previous one.
        KillImmediate(ref noiseTexture);
        InitRain();
    }

    // Use this for initialization
    private void InitRain()
    {
        GenerateNoiseTexture();
        renderer.sharedMaterial.SetTexture("_NoiseTexture", noiseTexture);
    }

    // Update is called once per frame
    public void LateUpdate()
    {
        renderer.sharedMaterial.SetVector("_SunColor", sun.color);
        // The y of the light's backward direction is the sine of the sun's elevation: 1 when the
        // light points straight down, negative once it points upward.
        renderer.sharedMaterial.SetFloat("_SunAngle", (sun.gameObject.transform.TransformDirection(-Vector3.forward).y));

        renderer.sharedMaterial.SetVector("_StormCenter", activeRainPosition);
        renderer.sharedMaterial.SetFloat("_ViewDistance", viewDistance);
        renderer.sharedMaterial.SetVector("_Speed", speed);
        // Time is divided by 12 to slow the shader's animation; 60 s gives 5.
        renderer.sharedMaterial.SetFloat("Time", Time.time / 12);
        renderer.sharedMaterial.SetFloat("_CloudCover", rainCover);
    }

    // Generate a noise texture
    public void GenerateNoiseTexture()
    {
        noiseTexture = new Texture2D(128, 128, TextureFormat.ARGB32, false);
        // Point filtering keeps each texel's random value distinct instead of blending it with its
        // neighbours.
        noiseTexture.filterMode = FilterMode.Point;
        Color[] pix = new Color[128 * 128];
        for (int py = 0; py < 128; ++py)
        {
            for (int px = 0; px < 128; ++px)
            {
                // Row-major index: texel px 5, py 2 lands at 2*128+5 = 261.
                int offs = py * 128 + px;
                pix[offs].r = Random.Range(0.0f, 1.0f);
                pix[offs].g = Random.Range(0.0f, 1.0f);
                pix[offs].b = Random.Range(0.0f, 1.0f);
                pix[offs].a = Random.Range(0.0f, 1.0f);
            }
        }
        noiseTexture.SetPixels(pix);
        noiseTexture.Apply();
    }

    void OnDestroy()
    {
        KillImmediate(ref noiseTexture);
    }
}
