/*
 * Blinks a sprite animation by toggling between an open frame and a closed frame. Each state is
 * held for a random time drawn from blinkDuration while closed and from blinkInterval while open.
 */
using UnityEngine;

public class EyesAnimationPersonalityTrait : AnimationPersonalityTrait {
	
	public StochasticProperty blinkInterval = new StochasticProperty(1f, 2f);
	public StochasticProperty blinkDuration = new StochasticProperty(0.1f, 0.2f);
	
	public int eyesOpenFrame = 0;
	public int eyesClosedFrame = 1;
	private bool eyesClosed = false;
	private float nextSwitchTime = 0f;
	
	protected override void Act ()
	{
		base.Act ();
		
		if(Time.time >= nextSwitchTime){
			eyesClosed = !eyesClosed;
			if(controlledAnimation){
				controlledAnimation.currentFrame = eyesClosed ? eyesClosedFrame : eyesOpenFrame;
			}
			
			// Redraws until the next switch time lies after the current time, so a draw of zero or
			// less is retried.
			while(Time.time >= nextSwitchTime){
				nextSwitchTime = Time.time + (eyesClosed ? blinkDuration : blinkInterval).GetValue();
			}
		}
	}
}
