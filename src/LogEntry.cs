using UnityEngine;

/// <summary>
/// One row of the log book, made by LogManager from its entry prefab: the task text and its
/// status text with their localizers, the row's background and the status background.
/// </summary>
public class LogEntry : MonoBehaviour
{
	public UILabel logText;
	public UILocalize logTextLoca;
	public UILabel logStatus;
	public UILocalize logStatusLoca;
	public UISprite logBackground;
	public UISprite logBackgroundStatus;
}
