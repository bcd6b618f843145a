using UnityEngine;

/// <summary>
/// Sets the game flag named first in parameters ("&lt;flag&gt; &lt;value&gt;") and saves it. A value above 1
/// goes to an IntGameFlag; 0 and 1 set a BoolGameFlag to false and true (an object without a
/// BoolGameFlag takes them as int values).
/// </summary>
public class ConversationCommandGameFlag : ConversationCommand
{
	public string parameters;
	public int value;

	public override void Execute()
	{
		GameObject flagObject = GameObject.Find(parameters.Trim().Split(' ')[0]);
		BoolGameFlag boolFlag = flagObject.GetComponent<BoolGameFlag>();
		if (value <= 1 && boolFlag)
		{
			boolFlag.value = value == 1;
			boolFlag.Save();
		}
		else
		{
			IntGameFlag intFlag = flagObject.GetComponent<IntGameFlag>();
			intFlag.value = value;
			intFlag.Save();
		}
	}
}
