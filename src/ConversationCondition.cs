using UnityEngine;

/// <summary>
/// Gate of a conversation line or option. The base is satisfied when isFulFilled is set.
/// </summary>
public class ConversationCondition : ScriptableObject
{
	public string lineId;
	public bool isFulFilled;

	public virtual bool IsSatisfied()
	{
		return isFulFilled;
	}
}
