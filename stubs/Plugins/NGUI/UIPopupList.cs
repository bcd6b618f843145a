// Stand-in for the NGUI package (UI widgets): a UIPopupList keeps its items and selection, and
// sends its selection-change message to its event receiver.
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Drop-down list of strings.
/// </summary>
public class UIPopupList : MonoBehaviour
{
	/// <summary>
	/// The choices.
	/// </summary>
	public List<string> items = new List<string>();

	/// <summary>
	/// Object told of a new selection, with the message functionName and the selected item.
	/// </summary>
	public GameObject eventReceiver;

	public string functionName = "OnSelectionChange";

	/// <summary>
	/// Set when the selection comes from the keyboard: then changing it sends no message.
	/// </summary>
	public bool usedKeyboard;

	[SerializeField]
	string mSelectedItem;

	/// <summary>
	/// The selected item. A change is sent to the event receiver unless usedKeyboard is set.
	/// </summary>
	public string selection
	{
		get { return mSelectedItem; }
		set
		{
			if (mSelectedItem != value)
			{
				mSelectedItem = value;
				if (!usedKeyboard && eventReceiver != null && !string.IsNullOrEmpty(functionName))
					eventReceiver.SendMessage(functionName, mSelectedItem, SendMessageOptions.DontRequireReceiver);
			}
		}
	}
}
