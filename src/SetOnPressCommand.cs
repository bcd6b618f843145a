/*
 * Sends OnPress with the pressed flag to the button object, so it acts as if pressed or released,
 * and does not fail when nothing there handles the message. The object is named SetOnPress plus
 * the button's name.
 */
using UnityEngine;

public class SetOnPressCommand : Command 
{
	public GameObject button;
	public bool pressed;

	protected override void Execute (Context context)
	{
		base.Execute (context);

		button.SendMessage("OnPress", pressed, SendMessageOptions.DontRequireReceiver);
	}

	public override void NameGameobject ()
	{
		base.NameGameobject ();

		string name = string.Empty;

		if(button == null)
		{
			name = "Null";
		}
		else
		{
			name = button.gameObject.name;
		}
		namingBase.fullName = namingBase.order + "_" + namingBase.prefix + "SetOnPress" + name + namingBase.uniqueEnding;
		gameObject.name = namingBase.fullName;
	}
}
