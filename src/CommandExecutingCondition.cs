/*
 * Tests whether a command's executing state equals the wanted state, passing when no command is
 * set, and names the object after the command.
 */
using UnityEngine;

public class CommandExecutingCondition : Condition
{
	public Command command;
	public bool fulfilledIfCommandIsExecuting = true;

	public override void ReplaceReferences (ReferenceRepository refRep)
	{
		refRep.ReplaceReference(ref command);
	}
	
	public override bool CheckFulfilled (Context context = null)
	{
		if (base.CheckFulfilled (context)) {
			return true;
		}
		// The Unity object test also treats a destroyed command as missing, so it passes.
		if (!command) {
			return true;
		}
		DependsOn(command);
		// With fulfilledIfCommandIsExecuting false, the result is true only while the command is
		// not executing.
		return command.executing == fulfilledIfCommandIsExecuting;
	}


	public override void NameGameobject ()
	{
		base.NameGameobject ();
		string contName = string.Empty;
		if (command == null) {
			contName = "Null";
		} else {
			contName = command.gameObject.name;
		}
		namingBase.fullName = namingBase.order + "_" + namingBase.prefix + "Executing" + contName + namingBase.uniqueEnding;
		gameObject.name = namingBase.fullName;
	}
}
