using UnityEngine;

/// <summary>
/// Frame animation of the UISprite on its object: frames holds the sprite names in order, shown
/// framesPerSecond while playing. A Loop animation starts over after its last frame, a Once
/// animation stops there; played in reverse it runs from the last frame to the first.
/// </summary>
public class RTUISpriteAnimation : RTComponent
{
	/// <summary>
	/// Game time is a float sum of frame steps, so frame ends are compared with this slack.
	/// </summary>
	const float timeTolerance = 1e-4f;

	public enum Mode
	{
		Loop,
		Once
	}

	public Mode mode = Mode.Loop;
	public string[] frames = new string[0];
	public float framesPerSecond = 10.0f;

	[System.NonSerialized]
	private bool playing;
	[System.NonSerialized]
	private bool reverse;
	[System.NonSerialized]
	private int frame;
	[System.NonSerialized]
	private float frameTime;

	/// <summary>
	/// The frame shown; setting it shows that frame at once, clamped to the frames there are.
	/// </summary>
	public int currentFrame
	{
		get { return frame; }
		set
		{
			frame = Mathf.Clamp(value, 0, Mathf.Max(frames.Length - 1, 0));
			UISprite sprite = GetComponent<UISprite>();
			if (sprite && frames.Length > 0)
				sprite.spriteName = frames[frame];
		}
	}

	/// <summary>
	/// Plays on from the frame shown.
	/// </summary>
	public void Play()
	{
		playing = true;
		frameTime = 0.0f;
	}

	public void PlayReverse(bool reverse)
	{
		this.reverse = reverse;
	}

	/// <summary>
	/// Goes back to the first frame (the last one in reverse), playing on only if play is set.
	/// </summary>
	public void Reset(bool play)
	{
		playing = play;
		frameTime = 0.0f;
		currentFrame = reverse ? frames.Length - 1 : 0;
	}

	public void Stop()
	{
		playing = false;
	}

	/// <summary>
	/// True once the animation does not play: a Once run has ended, or it was stopped.
	/// </summary>
	public bool CheckFinished()
	{
		return !playing;
	}

	protected override void Act()
	{
		base.Act();
		if (!playing || frames.Length == 0 || framesPerSecond <= 0.0f)
			return;

		frameTime += Time.deltaTime;
		while (playing && frameTime + timeTolerance >= 1.0f / framesPerSecond)
		{
			frameTime -= 1.0f / framesPerSecond;
			int next = frame + (reverse ? -1 : 1);
			if (next < 0 || next >= frames.Length)
			{
				if (mode == Mode.Once)
				{
					playing = false;
					break;
				}
				next = reverse ? frames.Length - 1 : 0;
			}
			currentFrame = next;
		}
	}
}
