/// <summary>
/// Satisfied when the IntGameFlag gameFlag is equal to intValue; negation inverts it.
/// </summary>
public class ConversationConditionIntGameFlagEquals : ConversationCondition
{
	public IntGameFlag gameFlag;
	public int intValue;
	public bool negation;

	public override bool IsSatisfied()
	{
		return (gameFlag.value == intValue) != negation;
	}
}
