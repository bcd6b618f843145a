// Stand-in for the NGUI package (UI widgets): a widget keeps its colour and alpha (alpha is the
// colour's a), remembers the colour it had when it woke, and reports the size it covers.
using UnityEngine;

/// <summary>
/// Base of every drawn UI element. Nothing is drawn: the widget keeps its state for the callers.
/// </summary>
public class UIWidget : MonoBehaviour
{
	[SerializeField]
	protected Color mColor = Color.white;

	/// <summary>
	/// Colour of the widget, alpha included.
	/// </summary>
	public Color color
	{
		get { return mColor; }
		set { mColor = value; }
	}

	/// <summary>
	/// Alpha of the widget: the a of its colour.
	/// </summary>
	public float alpha
	{
		get { return mColor.a; }
		set { mColor = new Color(mColor.r, mColor.g, mColor.b, value); }
	}

	/// <summary>
	/// The colour the widget had when it woke.
	/// </summary>
	public Color originalColor { get; private set; }

	/// <summary>
	/// The alpha the widget had when it woke.
	/// </summary>
	public float originalalpha { get; private set; }

	/// <summary>
	/// Size of the widget in its own units before its scale: one by one; a label reports its text.
	/// </summary>
	public virtual Vector2 relativeSize
	{
		get { return Vector2.one; }
	}

	protected virtual void Awake()
	{
		originalColor = mColor;
		originalalpha = mColor.a;
	}

	/// <summary>
	/// Puts the widget on whole pixels: its local position and scale are rounded.
	/// </summary>
	public virtual void MakePixelPerfect()
	{
		Vector3 pos = transform.localPosition;
		transform.localPosition = new Vector3(Mathf.Round(pos.x), Mathf.Round(pos.y), pos.z);
		Vector3 scale = transform.localScale;
		transform.localScale = new Vector3(Mathf.Round(scale.x), Mathf.Round(scale.y), scale.z);
	}
}
