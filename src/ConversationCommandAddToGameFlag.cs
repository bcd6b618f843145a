/// <summary>
/// Adds valueToAdd to the IntGameFlag flag and saves it.
/// </summary>
public class ConversationCommandAddToGameFlag : ConversationCommand
{
	public IntGameFlag flag;
	public int valueToAdd;

	public override void Execute()
	{
		flag.value += valueToAdd;
		flag.Save();
	}
}
