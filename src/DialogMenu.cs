/*
 * Shows a menu button for each speak option whose condition is absent or satisfied, filling
 * buttons from the first. Each shown button gets the option's text, the option itself, and the
 * dialog system and conversation from the parent object.
 */
using UnityEngine;

public class DialogMenu : RTBase
{
	public ConversationOptionSpeak[] speakOptions;
	public GameObject[] dialogueMenueButtons;
	
	void Start()
	{
		gameObject.SetActiveRecursively(false);
	}
	
	public void EnableSpeakButtons()
	{
		if (speakOptions != null)
		{
			// l counts shown buttons, so buttons stay packed: if option 0 fails and option 1
			// passes, option 1 fills button 0.
			int l = 0;
			for (int i = 0; i < speakOptions.Length; i++)
			{
				bool enabled = false;
				if (speakOptions[i].condition != null)
				{
					if (speakOptions[i].condition.IsSatisfied())
					{
						enabled = true;
					}
				}
				// An option without a condition is always shown.
				if (speakOptions[i].condition == null)
					enabled = true;
				if (enabled)
				{
					dialogueMenueButtons[l].SetActiveRecursively(true);
					dialogueMenueButtons[l].GetComponentInChildren<UILabel>().text = speakOptions[i].text;
					dialogueMenueButtons[l].GetComponent<DialogOptionButton>().dialogSystem = gameObject.transform.parent.GetComponent<DialogSystem>();
					dialogueMenueButtons[l].GetComponent<DialogOptionButton>().conversation = gameObject.transform.parent.GetComponent<ConversationState>().conversation;
					dialogueMenueButtons[l].GetComponent<DialogOptionButton>().option = speakOptions[i];
					l++;
				}
			}
		}
	}
}
