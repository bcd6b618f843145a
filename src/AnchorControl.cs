using UnityEngine;

public class AnchorControl : RTTrigger
{
	public QuickRope2 anchor;
	public AttachOnCollision anchorObject;
	
	public Transform locatorStart;
	public Transform locatorEnd;
	
	public GameObject anchorParent;
	
	
	/// <summary>
	/// The lift stops once the rope's length is no longer above this value.
	/// </summary>
	public float minLength = 10;
	/// <summary>
	/// Set as the rope's maxRopeLength when the anchor is released.
	/// </summary>
	public float maxLength = 20;
	public float reloadVelocity = 5;
	
	public GameObject visualAnchorWhenNotInUse;
	
	/// <summary>
	/// Break force while the anchor hangs free; closedBreakForce replaces it for as long as the
	/// rope is being retracted.
	/// </summary>
	public float releaseBreakForce = Mathf.Infinity;
	public float closedBreakForce = Mathf.Infinity;
	
	bool isAnchorUsed = false;
	bool isLifting = false;
	
	/// <summary>
	/// Set by Use and cleared once UseAnchor has run, so the release happens only once per Use.
	/// </summary>
	bool startUsingAnchor = false;
	
	/// <summary>
	/// Seconds spent lifting, reset by LiftAnchor; LiftingAnchor forces the lift to end once this
	/// reaches 10.
	/// </summary>
	float currentTime = 0;
	
	[System.NonSerialized]
	public RTEvent OnLiftFinished;
	
	protected override void Init ()
	{       
        base.Init();
        if (anchorParent.active){
			
			if (visualAnchorWhenNotInUse){
					visualAnchorWhenNotInUse.SetActiveRecursively(true);
			}
			
			anchorParent.SetActiveRecursively(false);
			
		}else{
			if (visualAnchorWhenNotInUse){
					visualAnchorWhenNotInUse.SetActiveRecursively(false);
			}
			anchorParent.SetActiveRecursively(true);
		}
		
		OnLiftFinished = NeedEvent("OnLiftFinished");
	}
	
	void LiftAnchor(){
		QuickRope2 a = Ref.get<QuickRope2>(anchor);
		if (a){
			
			a.FreeFallMode = false;
			a.rigidbody.isKinematic = true;
			isAnchorUsed = false;
			
			isLifting = true;
			
			// Attachment on collision is turned off before detaching; UseAnchor turns it on again.
			anchorObject.collisionAllowed = false;
			anchorObject.Detach();
			
			startUsingAnchor = false;
		    currentTime = 0;
			
		}
	}
	
	void LiftFinished(){
		QuickRope2 a = Ref.get<QuickRope2>(anchor);
		if (a){
			
			// Each body is made kinematic before it is moved, so physics does not carry it away
			// from its locator.
			a.ropeEnd.rigidbody.isKinematic = true;
			
			a.ropeEnd.transform.position = locatorEnd.position;
			
			
			anchorObject.rigidbody.isKinematic = true;
			
			anchorObject.transform.position = locatorEnd.position;
			
			a.rigidbody.isKinematic = true;
			
			
			a.transform.position = locatorStart.position;
			
			
			anchorParent.SetActiveRecursively(false);
			
			startUsingAnchor = false;
			
			if (visualAnchorWhenNotInUse){
					visualAnchorWhenNotInUse.SetActiveRecursively(true);
			}
			
			Context nc = new Context();
			
			this.Execute(OnLiftFinished, nc);
			
			
		}
	}
	
	void UseAnchor(){
		QuickRope2 a = Ref.get<QuickRope2>(anchor);
		if (a){
			a.maxRopeLength = maxLength;
			anchorObject.collisionAllowed = true;
			a.ropeEnd.rigidbody.isKinematic = false;
			anchorObject.rigidbody.isKinematic = false;
			isAnchorUsed = true;
			a.breakForce = releaseBreakForce;
			a.FreeFallMode = true;
							
			a.GetComponent<ConfigurableJoint>().connectedBody = null;
			
			startUsingAnchor = false;			
		}
	}
	
	
	void LiftingAnchor(){
		
		QuickRope2 a = Ref.get<QuickRope2>(anchor);
		
		// While the rope is longer than minLength, moving joints lose all velocity and the rope is
		// retracted at the negated reloadVelocity; once it is not, the lift finishes.
		if (a.RopeLength > minLength){
		
			a.breakForce = closedBreakForce;
			
			GameObject[] joints =  a.GetJoints();
			
			foreach (GameObject g in joints){
				if (!g.rigidbody.isKinematic){
					g.rigidbody.velocity = Vector3.zero;
					g.rigidbody.angularVelocity = Vector3.zero;
				}
			}
			
			a.RetractRope(-reloadVelocity);
		}else{
			isLifting = false;
			LiftFinished();
		}
		
		// Time cap: at 60 frames per second the lift ends after about 600 frames, even if the rope
		// never gets short enough.
		if (currentTime < 10){
			currentTime += Time.deltaTime;
		}else{
			isLifting = false;
			LiftFinished();
		}
		
	}
	
	public void Lift(){
		// Lift acts only while the anchor hierarchy is active and Use only while it is inactive,
		// so a repeated command does nothing.
		if (anchorParent.active){
			LiftAnchor();
		}
		
		
	}
	
	public void Use(){
		if (!anchorParent.active){
			if (visualAnchorWhenNotInUse){
					visualAnchorWhenNotInUse.SetActiveRecursively(false);
			}
			anchorParent.SetActiveRecursively(true);
			startUsingAnchor = true;
		}
	}
	
	protected override void Act(){
		
		
		base.Act();
		
		
		QuickRope2 a = Ref.get<QuickRope2>(anchor);
		
		if (a){
			
			
			if (startUsingAnchor){
				// The release waits until the rope, just activated by Use, reports it is
				// initialized, which may be several Act calls later.
				if (a && a.isInitiliazed()){
					UseAnchor();
				}
			}else{
		
				// While in free fall, a connected body that shows up on the joint again is cleared
				// on every frame.
				if (a.FreeFallMode && a.GetComponent<ConfigurableJoint>() != null && a.GetComponent<ConfigurableJoint>().connectedBody != null){
					a.GetComponent<ConfigurableJoint>().connectedBody = null;
				}
				
				
			}
			
		}
		
		if (isLifting){
			LiftingAnchor();
		}
		
	}
}
