using UnityEngine;

/// <summary>
/// One action of a conversation script. ConversationLoader adds it to the DialogSystem's object; a
/// ConversationState runs it with Execute when its condition is null or satisfied.
/// </summary>
public class ConversationCommand : MonoBehaviour
{
	public string lineId;
	public ConversationCondition condition;

	/// <summary>
	/// When set, the state's end phase runs none of the commands after this one.
	/// </summary>
	public bool canceledAfterExecution;

	/// <summary>
	/// The state the loader read this command into, when it hands it over.
	/// </summary>
	protected ConversationState state;

	public virtual void Init(ConversationState state)
	{
		this.state = state;
	}

	public virtual void Execute()
	{
	}
}
