/*
 * Makes lightning flashes at random times. Each flash is a random prefab, created as a child of
 * this object. It sometimes plays a thunder clip with random pitch after a random delay, and its
 * Lifecycle lifetime is sized to cover that delay. The flash gets a random rotation and is placed
 * a random distance from the camera along its own forward axis.
 */
using UnityEngine;

public class ThunderAndLightning : RTBase
{
	public GameObject[] lightningPrefabs;
	
	public float minDistance = 1500f;
	public float maxDistance = 9500f;
	
	public float minTimeBetweenFlashes = 2f;
	public float maxTimeBetweenFlashes = 4f;
	
	public AudioClip[] lightningSounds;
	public float minThunderDelay = 1f;
	public float maxThunderDelay = 3f;

	public float minThunderPitch = 0.3f;
	public float maxThunderPitch = 1.8f;

	public float minAngleX = -10;
	public float maxAngleX = 10;

	public float minAngleY = 0;
	public float maxAngleY = 360;

	public float minAngleZ = -10;
	public float maxAngleZ = 10;
	
	private float nextFlashTime;

	public float thunderPossibility = 1f;	//0f=0% to play the thunder sound, 1f=100%

	public Camera active3dCamera;

	// Use this for initialization
	void Start ()
	{
		// With the default values, the first flash comes 2 to 4 seconds after start.
		nextFlashTime = Time.time + Random.Range(minTimeBetweenFlashes, maxTimeBetweenFlashes);
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (Time.time >= nextFlashTime)
		{
			nextFlashTime = Time.time + Random.Range(minTimeBetweenFlashes, maxTimeBetweenFlashes);
			
			// The int overload of Random.Range excludes the maximum, so any index can be picked;
			// lightningPrefabs must not be empty.
			GameObject randomFlash = lightningPrefabs[Random.Range(0, lightningPrefabs.Length)];
			
			GameObject lightning = Instantiate(randomFlash) as GameObject;
			lightning.transform.parent = transform;

			float thunderDelay = Random.Range(minThunderDelay, maxThunderDelay);

			AudioSource src = lightning.GetComponent<AudioSource>();
			// At thunderPossibility 0 no sound plays; at 0.5 about half the flashes get thunder.
			if (src && lightningSounds.Length > 0 && Random.RandomRange(0f, 1f) < thunderPossibility)
			{
				src.clip = lightningSounds[Random.Range(0, lightningSounds.Length)];
				src.loop = false;
				src.volume = 1f;
				src.pitch = Random.Range(minThunderPitch, maxThunderPitch);

				// The delay is turned into a sample count at the clip's rate: a 44100 Hz clip with
				// a 2 s delay gives 88200.
				ulong thunderDelaySampleCount = (ulong)Mathf.FloorToInt(src.clip.frequency * thunderDelay);
				AudioSourceControl asc = lightning.GetComponent<AudioSourceControl>();
				if (asc)
				{
					asc.Play(thunderDelaySampleCount);
				}
				else
				{
					src.Play(thunderDelaySampleCount);
				}
			}

			Lifecycle lifecycle = lightning.GetComponent<Lifecycle>();
			// The lifetime is the delay plus the clip length, so a 2 s delay and a 5 s clip give 7
			// s. It is set only when the prefab has an AudioSource, even if no thunder was chosen.
			if (lifecycle && src)
			{
				lifecycle.lifetime = thunderDelay;
				if (src && src.clip)
				{
					lifecycle.lifetime += src.clip.length;
				}
			}

			// cam is not checked for null, so active3dCamera must resolve to a camera here.
			Camera cam = Ref.get<Camera>(active3dCamera);

			lightning.transform.eulerAngles = new Vector3(Random.Range(minAngleX, maxAngleX), Random.Range(minAngleY, maxAngleY), Random.Range(minAngleZ, maxAngleZ));
			// Subtracting distance times forward puts the flash behind its own forward axis, so
			// that axis points at the camera from 1500 to 9500 units away by default.
			lightning.transform.position = cam.transform.position - Random.Range(minDistance, maxDistance) * lightning.transform.forward;
		}
	}
}
