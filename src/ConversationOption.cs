/*
 * Plain data for a dialogue choice and its jump target; the Speak subtype adds its text.
 */
using UnityEngine;

public class ConversationOption : ScriptableObject 
{
	public string lineId;
	public ConversationCondition condition;
	public string Name;
	public string GotoStateName;
}


public class ConversationOptionSpeak : ConversationOption
{
	public string text;
}
