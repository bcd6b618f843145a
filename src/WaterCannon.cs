/*
 * StartStopShooting toggles the shared isShooting flag, but only while the controller object is
 * active, and fires OnStartShoot or OnStopShoot. On stop it also switches off the emitters and the
 * fakeGap system. While the flag is set, each Act call runs Shooting, which points every emitter's
 * world velocity along the line from origin toward direction. The strength falls between minForce
 * and maxForce and is set by the force control's Value. Init registers both events and finds a
 * UICamera once.
 */
using UnityEngine;

public class WaterCannon : RTTrigger {
    public float minForce = 15.0f;
    public float maxForce = 30.0f;
    public ForceMode mode = ForceMode.Acceleration;
	
	public ParticleEmitter[] particleEmits;
	
	public ParticleSystem fakeGap;
	
	public Camera cam;
	
	public WaterCannonForceControl forceControl;
	
	public Transform origin;
	public Transform direction;
	
	public GameObject colliderParticle;
	
	// based on this flag, the logic knows to resume fire emition if the controller has been hidden.
	public BoolGameFlag isShooting;
	
	public WaterCannonController controller;
	
	public Command executeTutorialCommand;
	
	private UICamera guiCam;
	
	[System.NonSerialized]
	public RTEvent OnStartShoot;
    [System.NonSerialized]
    public RTEvent OnStopShoot;


    protected override void Init() {
		base.Init();
		OnStartShoot=NeedEvent("OnStartShoot");
		OnStopShoot=NeedEvent("OnStopShoot");
		if(guiCam==null)
	    {
		  guiCam = FindObjectOfType(typeof(UICamera)) as UICamera ;
	    }
    }

    void Shooting() {
		// Ray normalizes its direction, so emitter speed equals f however far apart origin and
		// direction are.
		Ray r = new Ray(origin.transform.position, direction.transform.position - origin.transform.position);
		Debug.DrawRay(r.origin, r.direction, Color.red);
		if(particleEmits.Length>0) {
			if(!Ref.get<BoolGameFlag>(isShooting).value){
			  Context c = new Context();
			  Execute(OnStartShoot, c);		
			}
	        WaterCannonForceControl ctrl = Ref.get<WaterCannonForceControl>(forceControl);
			float f = minForce;
			if(ctrl){
				// With the defaults 15 and 30 and ctrl.Value 0.5, f = 15 + 15 * 0.5 = 22.5.
				f =  minForce + (maxForce - minForce) * ctrl.Value;
			}
		    foreach(ParticleEmitter emit in particleEmits){
		        var pe = Ref.get<ParticleEmitter>(emit);
		        pe.emit = true;	
		        pe.worldVelocity = r.direction * f;
		    }
			if(fakeGap){
				fakeGap.Play(true);
			}
		    
		    Ref.get<BoolGameFlag>(isShooting).value=true;
		}
    }
	
    public void StartStopShooting()
    {
		// Nothing happens unless a controller is assigned and its GameObject is active.
		if(controller && controller.gameObject.active)
		{
	        // Stopping turns the emitters off here, but starting only sets the flag and fires
	        // OnStartShoot; Act then calls Shooting each tick to emit.
	        if(Ref.get<BoolGameFlag>(isShooting).value)
	        {
	            Ref.get<BoolGameFlag>(isShooting).value=false;
		        Context c = new Context();
		        Execute(OnStopShoot, c);
		        foreach(ParticleEmitter emit in particleEmits){
		            var pe = Ref.get<ParticleEmitter>(emit);
		            pe.emit = false;
		        }	
				if(fakeGap){
					fakeGap.Stop(true);
				}
	        }else{
	            Ref.get<BoolGameFlag>(isShooting).value=true;
		        Execute(OnStartShoot, new Context());
				if(executeTutorialCommand)
				{
					executeTutorialCommand.DoExecute(null);
				}
	        }
		}
    }

    protected override void Act() {
		base.Act();
        if(Ref.get<BoolGameFlag>(isShooting).value)	{
			Shooting();
		}		
    }
}
