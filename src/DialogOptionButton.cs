/// <summary>
/// One answer button of the DialogMenu, filled by DialogMenu.EnableSpeakButtons. A click closes the
/// menu and moves the conversation on to the option's state.
/// </summary>
public class DialogOptionButton : RTBase
{
	public DialogSystem dialogSystem;
	public Conversation conversation;
	public ConversationOptionSpeak option;

	/// <summary>
	/// Sent by NGUI when the button is clicked.
	/// </summary>
	void OnClick()
	{
		dialogSystem.ToggleDialogueMenue(false, null, string.Empty, null);
		conversation.changeState(option.GotoStateName);
	}
}
