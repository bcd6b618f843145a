/*
 * Sets each sprite to the name at the same index in spriteName on enable and on every act, and
 * optionally makes it pixel-perfect.
 */
using UnityEngine;

public class SpritePersonalityTrait : PersonalityTrait {

	public UISprite[] sprites;
	public string[] spriteName;
	
	public bool makePixelPerfect;
	
	protected override void Enable ()
	{
		base.Enable();
		Change();
	}
	
	protected override void Act ()
	{
		base.Act();
		Change();
	}
	
	private void Change(){
		for(int i = 0; i < sprites.Length; i++){
			// spriteName needs at least as many entries as sprites.
			sprites[i].spriteName = spriteName[i];
			if(makePixelPerfect)
				sprites[i].MakePixelPerfect();
		}
	}
}
