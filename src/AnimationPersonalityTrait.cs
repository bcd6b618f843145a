/*
 * Personality trait base that holds one sprite animation for subclasses to drive.
 */
using UnityEngine;

public class AnimationPersonalityTrait : PersonalityTrait {
	
	public RTUISpriteAnimation controlledAnimation;
	
}
