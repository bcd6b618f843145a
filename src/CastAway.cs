using UnityEngine;


// this script/component need to be attachted to every person who shall be rescued
public class CastAway : RTTrigger {

	[System.NonSerialized] public RTEvent OnRescue;

	private bool rescued = false;

	protected override void Init () {
		base.Init();
		OnRescue = NeedEvent( "OnRescue" );
	}

	/// <summary>
	/// Fires OnRescue only once until Again is called, so repeated clicks or triggers do not rescue
	/// the same person twice.
	/// </summary>
	public void Rescue () {

		if( !rescued ) {
			rescued = true;
			Context context = new Context();
			Execute( OnRescue, context );
		}
	}

	public void Again() {
		rescued = false;
	}
}



public class CastAwayAgainCommand : Command {
	
	public CastAway tomHanks;
	
	override protected void Execute( Context context ) {
		base.Execute( context );
		tomHanks.Again();
	}
	
	
}


/// <summary>
/// Without triggerZoneControlled, a click or joystick press that hits no CastAway fires
/// OnRescueFailed unless an earlier press hit one; rescueSuccess stays true until
/// TriggerCastAwayTrigger resets it.
/// </summary>
public class RescueGame : RTTrigger {

	// if controlled from zone trigger, the trigger is used for RescueConfirmed
	// if false, the first CastAway that you click on is used for rescue
	public bool triggerZoneControlled = false;
	
	public FixedGameObjectRef castAwayRef;

	private CastAway castAway;
	
	private Camera cam;
	private bool rescueSuccess = false;
	
	[System.NonSerialized] public RTEvent OnRescue;
	[System.NonSerialized] public RTEvent OnRescueFailed;
	
	public bool working = true;
	
	public ChangeMouseCursor mouseCursor;
	public GameObject normalCursor;
	public GameObject distanceCursor;

	public AudioSourceControl rescueFX;

	// All actions of a character person are handled by the attention sign
	public AttentionSign attentionSign;
	// Key of the ship as used in attention sign for ships
	public string key = "MarkPersonReceived";


	protected override void Init () {
		base.Init();
		
		if (!cam) {
			cam = transform.GetComponent<Camera>();
		}
		
		OnRescue = NeedEvent( "OnRescue" );
		OnRescueFailed = NeedEvent( "OnRescueFailed" );

		rescueSuccess = false;
		
		if (distanceCursor) {
			distanceCursor.SetActiveRecursively (false);
		}

	}
	
	protected override void Enable () {
		base.Enable();
		
		if (!cam) {
			cam = transform.GetComponent<Camera>();
		}
		
		rescueSuccess = false;
	}

	// uses raycast at screen position
	private void FindCastAway( Vector3 pos ) {
		
		Ray ray = cam.ScreenPointToRay (pos);
		RaycastHit[] hits = Physics.RaycastAll(ray);
		System.Array.Sort( hits, delegate( RaycastHit hit1, RaycastHit hit2 )
		                  {
			return hit1.distance.CompareTo( hit2.distance );
		}
		);
		
		for( var i = 0; i < hits.Length; i++ ) {
			if(hits[i].collider) {

				CastAway ca = hits[i].collider.GetComponent<CastAway>();
				
				if( ca ) {
					// if we found one, we are done
					rescueSuccess = true;
					castAway = ca;
					Rescue();
					return;
				}
			}
		}
		
		if( !rescueSuccess ) {
			RescueFailed();
		}
	}

	/// <summary>
	/// Does nothing while a castAway is still held, so a second press before TriggerCastAwayTrigger
	/// neither rescues again nor reports failure.
	/// </summary>
	private void RescuePerson() {

		if(castAway == null) {
			// castAwayRef.obj is set only while the ship is inside the trigger zone; an empty ref
			// means the press happened outside it and counts as a failed rescue.
			if (castAwayRef.obj) {
				castAway = castAwayRef.obj.GetComponent<CastAway> ();
			} else {
				castAway = null;
			}
		
			if( castAwayRef.obj) {
				if(rescueSuccess == false) {
					rescueSuccess = true;
					Rescue();
				}
			}else{
				RescueFailed();
			}
		}
	}


	/// <summary>
	/// Requires castAway to be set by an earlier successful FindCastAway or RescuePerson; clearing
	/// it afterwards lets the next person be rescued.
	/// </summary>
	public void TriggerCastAwayTrigger() {
		Debug.Log ("Executeing Rescue " + castAway);
		castAway.Rescue ();
		// our persons us again from zero on
		castAway = null;
		rescueSuccess = false;
	}

	/// <summary>
	/// rescueFX must be assigned, while attentionSign is optional.
	/// </summary>
	private void Rescue() {

		if (attentionSign) {
			attentionSign.AddAttentionKey( key ); 
		}

		rescueFX.Play();

		Context context = new Context ();
		Execute (OnRescue, context);

	}

	private void RescueFailed () {
		Context context = new Context ();
		Execute (OnRescueFailed, context);

	}
	
	protected override void Act () {
		base.Act();
		if (working) {

			// Swaps the cursor only when it differs from the wanted one, so UpdateCursor is not
			// called every frame; the distance cursor shows while a castaway is in range.
			if (mouseCursor && distanceCursor && normalCursor) {
				if(mouseCursor.normalCursor.Length > 0) {
					if(castAwayRef.obj) {
						if(mouseCursor.normalCursor[0] != distanceCursor) {
							mouseCursor.normalCursor[0] = distanceCursor;
							mouseCursor.UpdateCursor();
							normalCursor.SetActiveRecursively(false);
						}
					}else{
						if(mouseCursor.normalCursor[0] != normalCursor) {
							mouseCursor.normalCursor[0] = normalCursor;
							mouseCursor.UpdateCursor();
							distanceCursor.SetActiveRecursively(false);
						}
					}
				}
			}
			
			if( !triggerZoneControlled ) {
			
				if( KeyManager.KeyDown("RescuePerson") ) {
					FindCastAway( Input.mousePosition );
				}

				if( Input.GetJoystickNames().Length > 0 ) {
					// The axis must read exactly 1, so only a full press of the fire button
					// counts.
					if( Input.GetAxis("JFire1") == 1f ) {
						FindCastAway( Input.mousePosition  );
					}
				}
			}else{
				if( KeyManager.KeyDown("RescuePerson") ) {
				
					RescuePerson();
					
				}
				if( Input.GetJoystickNames().Length > 0 ) {
					if( Input.GetAxis("JFire1") == 1f ) {
						RescuePerson();
							
					}
				}
			}
			
			
			
		}
	}
	

}


public class TriggerRescueCommand : Command {
	public RescueGame rescue;
	
	override protected void Execute( Context context ) {
		base.Execute( context );
		
		Ref.get( rescue ).TriggerCastAwayTrigger();
	}

	/// <summary>
	/// Cancelling also completes the rescue, so a skipped step still calls Rescue on the person.
	/// </summary>
	override protected void Cancel () {
		base.Cancel();
		Ref.get( rescue ).TriggerCastAwayTrigger();
	}

	public override void NameGameobject() {
		
		base.NameGameobject();
		
		string iden = string.Empty; 
		if( rescue == null ) {
			iden = "Null";
		}else{
			iden = rescue.gameObject.name;
		}
		
		namingBase.fullName = namingBase.order + "_" + namingBase.prefix + "Trigger" + iden + namingBase.uniqueEnding;
		gameObject.name = namingBase.fullName ;
	}
	
}
