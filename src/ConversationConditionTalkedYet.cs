/// <summary>
/// Satisfied when the character was (or, with "Not", was not) talked to before; the loader sets
/// isFulFilled from DialogSystem.talkedYet.
/// </summary>
public class ConversationConditionTalkedYet : ConversationCondition
{
}
