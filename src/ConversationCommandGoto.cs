/// <summary>
/// Moves the conversation on to the state named GotoStateName.
/// </summary>
public class ConversationCommandGoto : ConversationCommand
{
	public string GotoStateName;

	public override void Execute()
	{
		state.conversation.changeState(GotoStateName);
	}
}
