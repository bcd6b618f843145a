// Stand-in for the NGUI package (UI widgets): the scene's UITooltip shows a text at the pointer
// (or where it is, when fixed) and hides it; the shown text stays readable in shownText.
using UnityEngine;

/// <summary>
/// The tooltip window; ShowText reaches the one in the scene.
/// </summary>
public class UITooltip : MonoBehaviour
{
	static UITooltip mInstance;

	/// <summary>
	/// Camera that draws the tooltip, used to place it at the pointer.
	/// </summary>
	public Camera uiCamera;

	/// <summary>
	/// Label that shows the text.
	/// </summary>
	public UILabel text;

	/// <summary>
	/// Keeps the tooltip where it is instead of moving it to the pointer.
	/// </summary>
	public bool fixedPosition;

	/// <summary>
	/// Stand-in only: the text shown, or null while hidden.
	/// </summary>
	public string shownText;

	/// <summary>
	/// Stand-in only: the tooltip of the scene, or null.
	/// </summary>
	public static UITooltip instance
	{
		get { return mInstance; }
	}

	void Awake()
	{
		mInstance = this;
	}

	void OnDestroy()
	{
		if (mInstance == this)
			mInstance = null;
	}

	void Start()
	{
		if (shownText == null)
			SetAlpha(0f);
	}

	/// <summary>
	/// Shows the text in the scene's tooltip; null or empty hides it.
	/// </summary>
	public static void ShowText(string tooltipText)
	{
		if (mInstance != null)
			mInstance.SetText(tooltipText);
	}

	void SetText(string tooltipText)
	{
		if (string.IsNullOrEmpty(tooltipText))
		{
			shownText = null;
			SetAlpha(0f);
			return;
		}

		shownText = tooltipText;
		if (text != null)
			text.text = tooltipText;
		if (!fixedPosition && uiCamera != null)
		{
			Vector3 p = uiCamera.ScreenToWorldPoint(Input.mousePosition);
			transform.position = new Vector3(p.x, p.y, transform.position.z);
		}
		SetAlpha(1f);
	}

	/// <summary>
	/// Shows (1) or hides (0) every widget of the tooltip.
	/// </summary>
	void SetAlpha(float val)
	{
		foreach (UIWidget w in GetComponentsInChildren<UIWidget>())
			w.alpha = val;
	}
}
