/*
 * Gives the water height at a world XZ point as a sum of four sine waves. dirAB holds the XZ
 * directions of waves A and B, and dirCD those of C and D. Each wave's phase is its frequency
 * times the point's projection on its direction, plus speed times time since the level loaded. The
 * sines are weighted by amp and, if projectedGrid is set, scaled by its amplitude.
 */
using UnityEngine;

public class Water4Util : MonoBehaviour
{
	public ProjectedGrid projectedGrid;

	public Vector4 amp = new Vector4(0.14f, 0.76f, 0.175f, 0.225f);
	public Vector4 freq = new Vector4(0.5f, 0.38f, 0.59f, 0.6f);
    public Vector4 steepness = new Vector4(7.0f, 2.0f, 6.0f, 2.0f);
    public Vector4 speed = new Vector4(-3.0f, 2.0f, 1.0f, 3.0f);
    public Vector4 dirAB = new Vector4(0.4691436f, 0.3540513f, -0.2f, 0.1f);
    public Vector4 dirCD = new Vector4(0.7033888f, -0.6799999f, 0.7175735f, -0.2f);
 	public bool debug;

	// Use this for initialization
	void Start ()
	{
	}

	private float cos(float a)
	{
		return Mathf.Cos(a);
	}

	private float sin(float a)
	{
		return Mathf.Sin(a);
	}

    private Vector3 GerstnerOffset4(Vector2 xzVtx)
    {
        Vector3 offsets = new Vector3();
        Vector4 freqVec4 = new Vector4(
			freq.x * (dirAB.x * xzVtx.x + dirAB.y * xzVtx.y),
			freq.y * (dirAB.z * xzVtx.x + dirAB.w * xzVtx.y),
			freq.z * (dirCD.x * xzVtx.x + dirCD.y * xzVtx.y), 
			freq.w * (dirCD.z * xzVtx.x + dirCD.w * xzVtx.y));

        float timeVal = Time.timeSinceLevelLoad;
        Vector4 speedVal = timeVal * speed;

        Vector4 sinVals = new Vector4(
			sin(freqVec4.x + speedVal.x), 
			sin(freqVec4.y + speedVal.y), 
			sin(freqVec4.z + speedVal.z), 
			sin(freqVec4.w + speedVal.w));

        // The sideways offsets stay zero, so the sideways scaling below has no effect and only
        // height is produced.
        offsets.x = 0;
        offsets.z = 0;
        // At the origin with time zero every sine is 0, so the height is 0.
        offsets.y = Vector4.Dot(sinVals, amp);
		if (projectedGrid)
		{
			offsets.x *= projectedGrid.amplitudeSideways;
			offsets.y *= projectedGrid.amplitude;
			offsets.z *= projectedGrid.amplitudeSideways;
		}

        return offsets;
    }

	public float getWaterHeight(Vector3 worldPos)
	{
		return GerstnerOffset4(new Vector2(worldPos.x, worldPos.z)).y;
	}

	// Update is called once per frame
	void Update ()
	{
		if (debug)
		{
			// In debug mode it draws 100 vertical lines, one for each frame, at integer x and z
			// from 0 to 9.
			for (int i = 0; i < 10; i++)
			{
				for (int j = 0; j < 10; j++)
				{
					Vector3 pos = new Vector3(i, 0, j);
					pos.y = getWaterHeight(pos);
					Debug.DrawLine(pos, pos + Vector3.up * 10, Color.white, 0, true);
				}
			}
		}
	}
}
