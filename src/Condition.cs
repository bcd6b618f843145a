/*
 * CheckConditionsFulfilled drives each Condition returned by Util.FindChildren through the current
 * phase and requires every CheckFulfilled; an empty set counts as fulfilled.
 */
using UnityEngine;

public class Condition : RTComponent
{
	public static bool CheckConditionsFulfilled(GameObject toCheck, Context context = null)
	{
		foreach (var child in Util.FindChildren<Condition>(toCheck))
		{
			child.DependsOn();
			if (!child.getRef<Condition>().CheckFulfilled(context))
			{
				return false;
			}
		}
		return true;
	}

	public virtual bool CheckFulfilled(Context context = null)
	{
		// Returns the negation of the check on its own GameObject.
		return !CheckConditionsFulfilled(gameObject, context);
	}
}
