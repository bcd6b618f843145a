/*
 * Base for personality traits that can limit acting to a single state of the owning character's
 * StateManager.
 */
using UnityEngine;

public class PersonalityTrait : RTComponent {
	
	public State onlyActiveForState;
	private StateManager characterStates;
	
	protected override void Init() {
		base.Init();
		
		PersonalityCharacter parent = FindParent<PersonalityCharacter>();
		characterStates = parent.FindChild<StateManager>();
	}
	
	protected override bool ActingAllowed() {
		if(!base.ActingAllowed())
			return false;
		
		// With no state set, the trait acts whenever the base class allows it.
		if(onlyActiveForState == null)
			return true;
		
		return onlyActiveForState == characterStates.CurrentState;
	}
}
