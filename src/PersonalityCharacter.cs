/*
 * Character that keeps its selected Personality active among its child personalities and disables
 * the rest.
 */
using UnityEngine;

[ExecuteInEditMode]
public class PersonalityCharacter : Character {
	
	public Personality personality;
	
	protected override void Init ()
	{
		base.Init();
	}
	
	protected override void Act() {
		base.Act();
	}
	
	protected override void Enable ()
	{
		base.Enable();
		
		// On enable, the selected personality is enabled and acts once, along with its traits;
		// every other child personality is flagged to disable.
		Personality[] personalities = gameObject.GetComponentsInChildren<Personality>();
		
		foreach(Personality p in personalities) {
			if(personality == p) {
				p.DoEnable();
				p.DoAct();
				foreach(PersonalityTrait pt in p.GetComponents<PersonalityTrait>()) {
					pt.DoAct();
				}
			} else {
				p.ShouldDisable(true);
			}
		}
	}
	
	public void SetPersonality(Personality pers) {
		if(personality == pers)
			return;
		
		if(personality) 
			personality.DoDisable();
		
		personality = pers;
		
		// The new personality is enabled here only while the character object is active.
		if(gameObject.active && personality)
			personality.DoEnable();
	}
}
