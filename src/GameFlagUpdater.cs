using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Lets a tester change the game flags that ConversationLoader made for a test dialog: one button
/// per flag, showing its value; a click flips a bool flag or raises an int flag by one, and saves it.
/// </summary>
public class GameFlagUpdater : RTBase
{
	public List<BoolGameFlag> boolFlags = new List<BoolGameFlag>();
	public List<IntGameFlag> intFlags = new List<IntGameFlag>();

	void OnGUI()
	{
		foreach (BoolGameFlag flag in boolFlags)
		{
			if (GUILayout.Button(flag.name + ": " + flag.value))
			{
				flag.value = !flag.value;
				flag.Save();
			}
		}
		foreach (IntGameFlag flag in intFlags)
		{
			if (GUILayout.Button(flag.name + ": " + flag.value))
			{
				flag.value++;
				flag.Save();
			}
		}
	}
}
