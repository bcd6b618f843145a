using System;
using UnityEngine;

/// <summary>
/// Gives the speaker of the role named character its child Personality named personality.
/// </summary>
public class ConversationCommandSetPersonality : ConversationCommand
{
	public string personality;
	public string character;

	public override void Execute()
	{
		DialogSystem system = GetComponent<DialogSystem>();
		// Role n of the script (speakerName[n - 1]) speaks under the alias "n".
		string alias = (Array.IndexOf(system.speakerName, character) + 1).ToString();
		GameObject speaker;
		if (!system.roles.TryGetValue(alias, out speaker))
			return;
		PersonalityCharacter personalityCharacter = speaker.GetComponent<PersonalityCharacter>();
		foreach (Personality p in speaker.GetComponentsInChildren<Personality>(true))
		{
			if (p.name == personality.Trim())
				personalityCharacter.SetPersonality(p);
		}
	}
}
