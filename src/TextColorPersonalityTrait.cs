/*
 * On each act, sets the assigned label's colour to color.
 */
using UnityEngine;

public class TextColorPersonalityTrait : PersonalityTrait {
	
	public UILabel textObject;
	public Color color;
	
	protected override void Act ()
	{
		base.Act ();
		
		if(textObject){
			textObject.color = color;
		}
	}
}
