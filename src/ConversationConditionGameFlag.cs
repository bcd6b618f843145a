/// <summary>
/// Satisfied when the BoolGameFlag gameFlag has the value value.
/// </summary>
public class ConversationConditionGameFlag : ConversationCondition
{
	public BoolGameFlag gameFlag;
	public bool value;

	public override bool IsSatisfied()
	{
		return gameFlag.value == value;
	}
}
