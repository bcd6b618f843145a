using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One loaded conversation script: its states (each ConversationState adds itself in Init), the
/// state it starts in and the roles it names.
/// </summary>
[Serializable]
public class Conversation
{
	/// <summary>
	/// A role the script defines with "!! Def Role".
	/// </summary>
	[Serializable]
	public class RoleAssignment
	{
		public string role;

		public RoleAssignment(string role)
		{
			this.role = role;
		}
	}

	public List<ConversationState> States = new List<ConversationState>();
	public string StartState;
	public List<RoleAssignment> RoleAssignments = new List<RoleAssignment>();

	/// <summary>
	/// The assignment of this role, or null when the script does not define it.
	/// </summary>
	public RoleAssignment getRoleAssignment(string role)
	{
		foreach (RoleAssignment assignment in RoleAssignments)
		{
			if (assignment.role == role)
				return assignment;
		}
		return null;
	}

	/// <summary>
	/// Begins the state with this name. An unknown name is logged and changes nothing.
	/// </summary>
	public void changeState(string stateName)
	{
		foreach (ConversationState state in States)
		{
			if (state.Name == stateName)
			{
				state.begin();
				return;
			}
		}
		Debug.LogError("Conversation state not found: " + stateName);
	}
}
