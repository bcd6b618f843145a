/*
 * Samples the water surface height at world positions in one of two ways, chosen per call in
 * getHeight. On the GPU path, getHeightGpu queues the sensor in the static list. The first GPU
 * request of a new frame runs updateParams, which draws one pixel per queued sensor with the
 * water's height shader, reads the row back, decodes each pixel into that sensor's height and
 * empties the queue. A GPU height therefore comes from the position given in an earlier frame. On
 * the CPU path, two octave noise layers are built from the water's noise texture, weighted by the
 * wave weight texture and scaled by the config factor.
 */
using System.Collections.Generic;
using UnityEngine;

public class WaterHeightSensor
{
    /// <summary>
    /// Sensors waiting for the next GPU readback; list index i is drawn into and read from pixel
    /// column i, and the list is emptied after each readback.
    /// </summary>
    public static List<WaterHeightSensor> sensors = new List<WaterHeightSensor>();
    private static Mesh paramMesh;
    public static RenderTexture renderTexture;
    public static Texture2D renderTexture2D;
    /// <summary>
    /// Frame of the last readback; -1 makes the first GPU request of any frame run updateParams.
    /// </summary>
    private static int lastRenderedFrame = -1;
    private static Material waterMat;
    private static Material mat;
    private static int[] matPropertyMapping;
    private Vector3 pos = Vector3.zero;
    /// <summary>
    /// Last computed height, returned again by getHeight for repeated calls in the same frame.
    /// </summary>
    private float height = 0;

    //GPU water height stuff

    static float frac(float v) { return v - Mathf.Floor(v); }
    /// <summary>
    /// Component-wise copies of shader intrinsics, so the CPU path can repeat the shader's math
    /// step for step.
    /// </summary>
    static Vector4 frac(Vector4 v) { return new Vector4(v.x - Mathf.Floor(v.x), v.y - Mathf.Floor(v.y), v.z - Mathf.Floor(v.z), v.w - Mathf.Floor(v.w)); }
    static Vector2 saturate(Vector2 v) { return new Vector2(Mathf.Clamp01(v.x), Mathf.Clamp01(v.y)); }
    static float saturate(float v) { return Mathf.Clamp01(v); }
    static Vector4 sqrt(Vector4 v) { return new Vector4(Mathf.Sqrt(v.x), Mathf.Sqrt(v.y), Mathf.Sqrt(v.z), Mathf.Sqrt(v.w)); }
    static Vector4 rsqrt(Vector4 v) { return new Vector4(1f / Mathf.Sqrt(v.x), 1f / Mathf.Sqrt(v.y), 1f / Mathf.Sqrt(v.z), 1f / Mathf.Sqrt(v.w)); }
    /// <summary>
    /// Quintic fade 6x^5-15x^4+10x^3: it maps 0 to 0 and 1 to 1 with zero first and second
    /// derivatives at both ends, and 0.5 gives 0.125*(0.5*(3-15)+10) = 0.5.
    /// </summary>
    static float Interpolation_C2(float x) { return x * x * x * (x * (x * 6f - 15f) + 10f); }
    static Vector3 Interpolation_C2(Vector3 v) { return new Vector3(Interpolation_C2(v.x), Interpolation_C2(v.y), Interpolation_C2(v.z)); }
    static Color EncodeFloatRGBA(float val)
    {
        // Scaling by powers of 255 shifts successive base-255 digits of the fraction into the
        // integer part, which frac then drops.
        Vector4 enc = new Vector4(1.0f, 255.0f, 65025.0f, 160581375.0f) * val;
        enc = frac(enc);
        float frac16 = (1f / 255f);
        // x, y and z each drop the share carried by the next channel, so each keeps only its own
        // digit.
        enc -= new Vector4(enc.y, enc.z, enc.w, enc.w) * frac16;
        return enc;
    }
    /// <summary>
    /// Readback pixels are decoded with this: the four channels are read as successive base-255
    /// digits of one value in [0, 1].
    /// </summary>
    static float DecodeFloatRGBA(Color enc)
    {
        Vector4 decDot = new Vector4(1.0f, 1f / 255.0f, 1f / 65025.0f, 1f / 160581375.0f);
        return Vector4.Dot(enc, decDot);
    }

    /// <summary>
    /// Mesh arrays kept between calls, so later calls only rewrite the UVs; they are rebuilt when
    /// the sensor count changes.
    /// </summary>
    static Vector3[] meshVertices;
    static Vector2[] meshUvs;
    static int[] meshTriangles;
    static TextureUpdater waterTextureUpdater;

    /// <summary>
    /// Draws and reads back heights for every queued sensor, then empties the queue.
    /// </summary>
    static public void updateParams()
    {
        // With no water or renderer nothing is rendered and the queue is not cleared, so queued
        // sensors keep their old heights.
        if (!Water.Instance || !Water.Instance.renderer)
        {
            return;
        }

        Shader waterShader = Water.Instance ? Water.Instance.heightSensorShader : null;
        waterMat = Water.Instance.renderer.sharedMaterial;

        // The material is rebuilt on each call from the water's shared material, so it carries the
        // current water properties but runs the height sensor shader.
        RTBase.Kill(ref mat);
        mat = new Material(waterMat);
        mat.shader = waterShader;

        // Width is the next power of two of the sensor count, at least 32: 40 sensors give 64, and
        // 0 or 5 give 32.
        int renderTextureWidth = Mathf.Max(Mathf.NextPowerOfTwo(sensors.Count), 32);
        // The texture only grows. Its readable CPU copy is recreated with it so the two sizes
        // always match.
        if (!renderTexture || renderTexture.width < renderTextureWidth)
        {
            if (renderTexture)
            {
                Object.Destroy(renderTexture);
            }
            if (renderTexture2D)
            {
                Object.Destroy(renderTexture2D);
            }

            // One row of 4-byte pixels with linear read/write, so no sRGB conversion alters the
            // encoded bytes.
            renderTexture = new RenderTexture(renderTextureWidth, 1, 32, RenderTextureFormat.ARGB32, RenderTextureReadWrite.Linear);
            renderTexture2D = new Texture2D(renderTexture.width, renderTexture.height, TextureFormat.ARGB32, false);
        }
        // Width of one pixel in [0, 1] texture space.
        float uvScale = 1f / (float)renderTexture.width;

        {
            int neededMeshVertices = sensors.Count * 4;
            if (!paramMesh || paramMesh.vertexCount != neededMeshVertices)
            {
                if (!paramMesh)
                {
                    paramMesh = new Mesh();
                }
                paramMesh.Clear();
                meshVertices = new Vector3[neededMeshVertices];
                meshUvs = new Vector2[neededMeshVertices];
                meshTriangles = new int[sensors.Count * 3 * 2];
                for (int i = 0; i < sensors.Count; i++)
                {
                    // Quad i spans clip-space x from i*2/width-1 to (i+1)*2/width-1 across the
                    // full height, exactly covering pixel column i: width 32 and i = 0 give -1 to
                    // -0.9375.
                    meshVertices[i * 4 + 0] = new Vector3((i + 0) * uvScale * 2f - 1f, -1, 0f);
                    meshVertices[i * 4 + 1] = new Vector3((i + 1) * uvScale * 2f - 1f, -1, 0f);
                    meshVertices[i * 4 + 2] = new Vector3((i + 0) * uvScale * 2f - 1f, 1, 0f);
                    meshVertices[i * 4 + 3] = new Vector3((i + 1) * uvScale * 2f - 1f, 1, 0f);
                    // Triangles (0,1,2) and (2,1,3) form the quad.
                    meshTriangles[i * 3 * 2 + 0] = i * 4 + 0;
                    meshTriangles[i * 3 * 2 + 1] = i * 4 + 1;
                    meshTriangles[i * 3 * 2 + 2] = i * 4 + 2;
                    meshTriangles[i * 3 * 2 + 3] = i * 4 + 2;
                    meshTriangles[i * 3 * 2 + 4] = i * 4 + 1;
                    meshTriangles[i * 3 * 2 + 5] = i * 4 + 3;
                }
                // Vertices are assigned before triangles so every triangle index is in range when
                // Unity validates it.
                paramMesh.vertices = meshVertices;
                paramMesh.uv = meshUvs;
                paramMesh.triangles = meshTriangles;
            }
        }

        // All four vertices of a quad carry the sensor's world xz as UV, giving the shader its
        // sample position. These are rewritten on every call because positions change.
        for (int i = 0; i < sensors.Count; i++)
        {
            Vector2 v = new Vector2(sensors[i].pos.x, sensors[i].pos.z);
            meshUvs[i * 4 + 0] = v;
            meshUvs[i * 4 + 1] = v;
            meshUvs[i * 4 + 2] = v;
            meshUvs[i * 4 + 3] = v;
        }
        paramMesh.uv = meshUvs;

        // ReadPixels reads from the active render texture, and DrawMeshNow draws into the current
        // render target, so both are set.
        RenderTexture.active = renderTexture;
        Graphics.SetRenderTarget(renderTexture);

        // The same noise transforms as the CPU path, at index 0.
        mat.SetMatrix("NoiseTransform", Water.Instance.getNoiseTransform(0));
        mat.SetMatrix("DetailNoiseTransform", Water.Instance.getDetailNoiseTransform(0));

        if (!waterTextureUpdater && Water.Instance)
        {
            waterTextureUpdater = Water.Instance.GetComponent<TextureUpdater>();
        }
        if (waterTextureUpdater)
        {
            waterTextureUpdater.setParameters(mat);
        }

        // DrawMeshNow draws at once with the pass set here.
        mat.SetPass(0);
        Graphics.DrawMeshNow(paramMesh, Vector3.zero, Quaternion.identity);

        // Copies the whole row from the active render texture into the CPU texture that GetPixel
        // reads below.
        renderTexture2D.ReadPixels(new Rect(0, 0, renderTexture.width, renderTexture.height), 0, 0);

        RenderTexture.active = null;

        for (int i = 0; i < sensors.Count; i++)
        {
            Color c = renderTexture2D.GetPixel(i, 0);
            float v = DecodeFloatRGBA(c);

            // Maps the decoded [0, 1] back to [-100, 100]: 0.5 gives 0, 0.75 gives 50 and 1 gives
            // 100. Heights outside that range cannot come back.
            float maxHeight = 100f;

            sensors[i].height = (v - 0.5f) * 2f * maxHeight;
        }

        // After this, a sensor has to call getHeightGpu again to be part of the next readback.
        sensors.Clear();
    }

    /// <summary>
    /// Returns the height from the last readback that included this sensor. worldPos is only used
    /// by a readback in a later frame.
    /// </summary>
    public float getHeightGpu(Vector3 worldPos)
    {
        if (lastRenderedFrame < Time.frameCount)
        {
            updateParams();
            lastRenderedFrame = Time.frameCount;
        }

        pos = worldPos;

        // Contains keeps each sensor to a single pixel however often it is called.
        if (!sensors.Contains(this))
        {
            sensors.Add(this);
        }

        return height;
    }

    // polynomial interpolation
    Vector3 Interpolation_C1(Vector3 x)
    {
        // Smoothstep 3x^2-2x^3 on each component.
        return new Vector3(x.x * x.x * (3.0f - 2.0f * x.x), x.y * x.y * (3.0f - 2.0f * x.y), x.z * x.z * (3.0f - 2.0f * x.z));
    }

    /// <summary>
    /// Returns (1, 1) when there is no wave weight texture. Otherwise it samples at pos's xz,
    /// normalised over the texture's zone and clamped to [0, 1]. x is the red channel for the main
    /// layer, and y is red+green clamped for the detail layer: r 0.6 and g 0.7 give (0.6, 1).
    /// </summary>
    Vector2 getWaveWeight(Vector3 pos)
    {
        Texture2D weightTex = Water.Instance.waveWeightTexture ? Water.Instance.waveWeightTexture.getTexture() as Texture2D : null;
        if (!weightTex)
        {
            return Vector2.one;
        }

        Zone waveWeightTextureZone = Water.Instance.waveWeightTexture.GetComponent<Zone>();
        Vector3 worldPos00 = waveWeightTextureZone.GetPos00();
        Vector3 worldSize = waveWeightTextureZone.GetWorldSize();
        Vector2 uv = saturate(new Vector2((pos.x - worldPos00.x) / worldSize.x, (pos.z - worldPos00.z) / worldSize.z));

        Color sampleWeightColor = weightTex.GetPixelBilinear(uv.x, uv.y);

        return new Vector2(sampleWeightColor.r, saturate(sampleWeightColor.r + sampleWeightColor.g));
    }

    /// <summary>
    /// The result is never negative when b is positive: mod(-1, 4) = ((-1 % 4) + 4) % 4 = 3.
    /// </summary>
    static int mod(int a, int b) { return ((a % b) + b) % b; }

    //noise texture sampling
    Color getNoise(int x, int y)
    {
        NoiseTexture noiseTexture = Water.Instance.noiseTexture;
        // Both coordinates wrap, so negative indices tile; pixels are read row-major.
        Color[] cols = noiseTexture.texture.GetPixels();
        return cols[mod(x, noiseTexture.texture.width) + noiseTexture.texture.width * mod(y, noiseTexture.texture.height)];
    }

    /// <summary>
    /// Sums octaves of gradient noise that take their gradients from the noise texture. Each octave
    /// multiplies frequency by lacunarity and amplitude by persistence: amplitude 1 with
    /// persistence 0.5 weights three octaves 1, 0.5 and 0.25. Zero octaves return 0.
    /// </summary>
    float Perlin(Vector3 pos, int octaves, float frequency, float amplitude, float lacunarity, float persistence)
    {
        NoiseTexture noiseTexture = Water.Instance.noiseTexture;
        float result = 0;
        for (int i = 0; i < octaves; i++)
        {
            // y and z are swapped, so the horizontal xz plane becomes the xy plane of the noise
            // lattice.
            Vector3 p = new Vector3(pos.x, pos.z, pos.y) * frequency;
            Vector3 Pi = Math3d.Floor(p);
            Vector3 Pf = p - Pi;
            Vector3 Pf_min1 = Pf - Vector3.one;
            // The integer z cell offsets the texel lookup by zOffset, so each z layer reads
            // different texels.
            Vector2 modCoords = new Vector2(Pi.x, Pi.y) + Pi.z * new Vector2(noiseTexture.zOffsetX, noiseTexture.zOffsetY);
            // noiseA holds the gradients of the four corners at the cell's lower z, and noiseB,
            // read 49 and 99 texels away, holds those at z+1.
            Color noiseA = noiseTexture.texture.GetPixel(((int)modCoords.x) % noiseTexture.texture.width, ((int)modCoords.y) % noiseTexture.texture.height);
            Color noiseB = noiseTexture.texture.GetPixel((((int)modCoords.x + 49)) % noiseTexture.texture.width, (((int)modCoords.y + 99)) % noiseTexture.texture.height);
            // Moves each channel from [0, 1] to about [-0.5, 0.5], making it a signed value.
            Vector4 noiseACentered = new Vector4(noiseA.r - 0.49999f, noiseA.g - 0.49999f, noiseA.b - 0.49999f, noiseA.a - 0.49999f);
            Vector4 noiseBCentered = new Vector4(noiseB.r - 0.49999f, noiseB.g - 0.49999f, noiseB.b - 0.49999f, noiseB.a - 0.49999f);
            // n / sqrt(3n^2) keeps only the sign divided by sqrt(3), so each corner adds
            // ±(dx+dy+dz)/sqrt(3) for its offset from that corner.
            Vector4 w = rsqrt(3.0f * Vector4.Scale(noiseACentered, noiseACentered));
            w = Vector4.Scale(w, Vector4.Scale(
                new Vector4(Pf.x + Pf.y + Pf.z, Pf_min1.x + Pf.y + Pf.z, Pf.x + Pf_min1.y + Pf.z, Pf_min1.x + Pf_min1.y + Pf.z),
                noiseACentered));
            Vector4 w_ = rsqrt(3.0f * Vector4.Scale(noiseBCentered, noiseBCentered));
            w_ = Vector4.Scale(w_, Vector4.Scale(
                new Vector4(Pf.x + Pf.y + Pf_min1.z, Pf_min1.x + Pf.y + Pf_min1.z, Pf.x + Pf_min1.y + Pf_min1.z, Pf_min1.x + Pf_min1.y + Pf_min1.z),
                noiseBCentered));
            // x and y are blended with the quintic fade, while z is blended linearly by Pf.z.
            Vector3 weight = Interpolation_C2(Pf);
            Vector4 w0 = Vector4.Lerp(w, w_, Pf.z);
            // w0 holds corners (0,0), (1,0), (0,1), (1,1) in x,y. Blending its pairs by weight.y
            // gives the values at x = 0 and x = 1, and the next line blends those by weight.x.
            Vector2 w1 = Vector2.Lerp(new Vector2(w0.x, w0.y), new Vector2(w0.z, w0.w), weight.y);
            float val = Mathf.Lerp(w1.x, w1.y, weight.x);

            result += val * amplitude;
            frequency *= lacunarity;
            amplitude *= persistence;
        }

        // 2/sqrt(3) cancels the 1/sqrt(3) from each gradient and doubles the range.
        result = result * 1.1547005383792515290182975610039f;
        return result;
    }

    public float getHeightCpu(Vector3 worldPos)
    {
        // Returns 0 and leaves height unchanged when water, its noise texture or the config is
        // missing.
        if (!Water.Instance || !Water.Instance.noiseTexture || !Water.Instance.noiseTexture.texture || !WaterConfig.Instance)
        {
            return 0;
        }

        // w = 1 lets the transforms' translation apply, and y = 0 makes the height depend only on
        // horizontal position.
        Vector4 worldNoisePos = new Vector4(worldPos.x, 0, worldPos.z, 1);
        Vector3 noisePos = Water.Instance.getNoiseTransform(0) * worldNoisePos;
        Vector3 detailNoisePos = Water.Instance.getDetailNoiseTransform(0) * worldNoisePos;

        
        Vector2 waveWeight = getWaveWeight(worldPos);

        int detailOctaves = WaterConfig.Instance.detailNoiseOctaves;
        
        // Main layer times waveWeight.x plus detail layer times waveWeight.y, scaled, and stored
        // for same-frame repeats.
        height = 0;
        height += waveWeight.x * Perlin(noisePos, WaterConfig.Instance.noiseOctaves, WaterConfig.Instance.noiseFrequency, WaterConfig.Instance.noiseAmplitude, WaterConfig.Instance.noiseLacunarity, WaterConfig.Instance.noisePersistence);
        height += waveWeight.y * Perlin(detailNoisePos, detailOctaves, WaterConfig.Instance.detailNoiseFrequency, WaterConfig.Instance.detailNoiseAmplitude, WaterConfig.Instance.detailNoiseLacunarity, WaterConfig.Instance.detailNoisePersistence);

        height *= WaterConfig.Instance.waterHeightFactor;

        return height;
    }

    int lastHeightRequestFrame = -1;

    /// <summary>
    /// Evaluates at most once per sensor per frame. Later calls in the same frame return the stored
    /// height even for a different worldPos.
    /// </summary>
    public float getHeight(Vector3 worldPos)
    {

        if (lastHeightRequestFrame >= Time.frameCount)
        {
            return height;
        }
        lastHeightRequestFrame = Time.frameCount;

        if (Water.Instance && Water.Instance.useGpuWaterHeightSensors)
        {
            return getHeightGpu(worldPos);
        }

        return getHeightCpu(worldPos);
    }

    /// <summary>
    /// Empties the queue, destroys the shared GPU objects and resets the cached state, so the next
    /// updateParams rebuilds everything.
    /// </summary>
    static public void CleanUp()
    {
        sensors.Clear();
        if (renderTexture)
        {
            renderTexture.Release();
            UnityEngine.Object.DestroyImmediate(renderTexture);
            renderTexture = null;
        }
        RTBase.Kill(ref paramMesh);
        RTBase.KillImmediate(ref renderTexture2D);
        RTBase.Kill(ref paramMesh);
        RTBase.Kill(ref paramMesh);
        waterMat = null;
        RTBase.Kill(ref mat);
        matPropertyMapping = null;
        // Lets the next GPU request render again even within the same frame.
        lastRenderedFrame = -1;
        meshVertices = null;
        meshUvs = null;
        meshTriangles = null;
        waterTextureUpdater = null;
    }

}
