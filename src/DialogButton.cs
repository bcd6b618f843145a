/// <summary>
/// The click area of a speaker (a child named "DialogButton" of its Character). A click is kept in
/// clicked until the waiting ConversationState takes it.
/// </summary>
public class DialogButton : RTBase
{
	public bool clicked;

	/// <summary>
	/// Sent by NGUI when the button is clicked.
	/// </summary>
	void OnClick()
	{
		clicked = true;
	}
}
