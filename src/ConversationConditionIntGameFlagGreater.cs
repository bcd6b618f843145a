/// <summary>
/// Satisfied when the IntGameFlag gameFlag is greater than intValue; negation inverts it.
/// </summary>
public class ConversationConditionIntGameFlagGreater : ConversationCondition
{
	public IntGameFlag gameFlag;
	public int intValue;
	public bool negation;

	public override bool IsSatisfied()
	{
		return (gameFlag.value > intValue) != negation;
	}
}
