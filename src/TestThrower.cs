/*
 * Plays a rope-throw animation sequence, then hands over to a physical rope. Right click resets to
 * the first frame of throwAnim by sampling it, with rotationBehaviour enabled. R plays throwAnim,
 * then successAnim once that ends; when successAnim ends, the animated object is swapped for
 * connectRope and SetJointsVelocity is called with (0, velocityAtAnimationEnd, 0). The thrown and
 * success flags carry the sequence across frames.
 */
using UnityEngine;

public class TestThrower : MonoBehaviour {
	public string throwAnim = "FlyRope";
	public string successAnim = "SuccessRope";
	public string failAnim = "FailRope";

	public Rigidbody end;
	public float velocityAtAnimationEnd = 1.0f;
	public QuickRope2 connectedRope;

	public Animation animthrow;
	public GameObject connectRope;
	bool thrown;
	bool success;
	public PlaneTakeRotationBehaviour rotationBehaviour;
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		if(Input.GetMouseButtonDown(1)){
			animthrow.gameObject.SetActiveRecursively(true);
			connectRope.SetActiveRecursively(false);
			rotationBehaviour.enabled=true;
			thrown = false;
			success = false;

			animthrow.Stop();
			animthrow.Play(throwAnim);
			animthrow[throwAnim].speed=1f;
			animthrow[throwAnim].time=0f;
			animthrow[throwAnim].enabled=true;
			animthrow.Sample();
			animthrow[throwAnim].enabled=false;
			animthrow.Stop();
		}
		if(Input.GetKeyDown(KeyCode.R)){
			animthrow.gameObject.SetActiveRecursively(true);
			connectRope.SetActiveRecursively(false);
			rotationBehaviour.enabled=false;
			thrown = true;
			animthrow.Play(throwAnim);
		}
		if(thrown && !animthrow.isPlaying){
			animthrow.Play(successAnim);
			thrown = false;
			success = true;
		}
		if(success && !animthrow.isPlaying){
			connectRope.SetActiveRecursively(true);
			animthrow.gameObject.SetActiveRecursively(false);
			end.rigidbody.isKinematic=true;
			connectedRope.rigidbody.isKinematic=true;
			connectedRope.SetJointsVelocity(new Vector3(0f,velocityAtAnimationEnd,0f), true, true);
			success = false;
		}
		// Runs every frame, so both rigidbodies stay kinematic whatever the sequence state.
		end.rigidbody.isKinematic=true;
		connectedRope.rigidbody.isKinematic=true;
	}
}
