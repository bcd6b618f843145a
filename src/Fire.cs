/*
 * Models a fire that shrinks while particles hit it and regrows when left alone, driving a main
 * particle system, a smoke system, an optional icon and an optional fill bar. Each particle
 * collision lowers the emission rate by velocity and tints the smoke. Act eases the rate back
 * toward its original value once half a second passes with no hit. When the rate reaches zero the
 * fire counts as out, its collider is disabled and OnExtinction runs. With incinderate set, it
 * relights after incinderateTimeLimit seconds without hits and runs OnIncinderate. Init captures
 * the original emission rate and smoke colour that every restore goes back to.
 */
using UnityEngine;

[RequireComponent (typeof (Collider))]
public class Fire : RTTrigger
{
	public ParticleSystem particle;
	public ParticleSystem particleSmoke;
	/// <summary>
	/// True once the rate has fallen to zero or Stop was called; while set, hits no longer lower
	/// the rate.
	/// </summary>
	public bool extinctioned = false;
    public bool incinderate = false;
    public float incinderateTimeLimit = 2f;
    private float incinderateTime;
	public GameObject extinctionIcon;
	public UIFilledSprite fillSprite;
	/// <summary>
	/// Zero disables the early trigger. Otherwise OnExtinction runs on every hit that leaves
	/// perCent below this fraction, which can happen many times before the fire is out, and only
	/// when fillSprite is set.
	/// </summary>
	public float executeOnPercent = 0;
	public float velocity = 1;
	public float smoothingEnflame = 1;
	/// <summary>
	/// Set the first time Act finds the icon showing and hides it; after that, later hits leave the
	/// icon visible until the fire goes out.
	/// </summary>
	private bool hitOnce = false;
	
	private float originalEmissionrate;
	private float currentEmissionrate;
	public Color smokeColorOnExtinguish = Color.white;
	private Color originalSmokeColor = Color.white;
	
	/// <summary>
	/// True while the fire is being hit; Act holds off regrowth until 0.5 s pass with no hit, then
	/// restores the smoke colour and clears this flag.
	/// </summary>
	private bool extinction = false;
	
	[System.NonSerialized] // avoid doubling Output Event in inspector
	public RTEvent OnExtinction = null;
	[System.NonSerialized] // avoid doubling Output Event in inspector
	public RTEvent OnIncinderate = null;

    /// <summary>
    /// Seconds since the last hit; each collision resets it to zero.
    /// </summary>
    private float leftFireTime;
    /// <summary>
    /// Fraction of the original emission rate, from 0 to 1; follows the rate while fillSprite is
    /// set.
    /// </summary>
    private float perCent = 1;

    public float GetPercent()
    {
        return perCent;
    }
	
	
	//Initialisation
	
	protected override void Init()
	{
		base.Init();
		
		originalEmissionrate = Ref.get(particle).emissionRate;
		currentEmissionrate = originalEmissionrate;
		originalSmokeColor = particleSmoke.startColor;
		OnExtinction = NeedEvent("OnExtinction");
        OnIncinderate = NeedEvent("OnIncinderate");
		if(extinctionIcon)
			extinctionIcon.SetActiveRecursively(false);
	}
	
	//Collide with Fire
	
	void OnParticleCollision()
	{
		if(!extinctioned)
		{
			ParticleSystem pS = Ref.get(particle);
			if(pS)
			{
				// Each hit lowers the rate by velocity; with an original rate of 10 and velocity
				// 1, three hits leave a rate of 7 and a perCent of 0.7.
				currentEmissionrate -= velocity;
				pS.emissionRate = currentEmissionrate;
				extinction = true;
				particleSmoke.startColor = smokeColorOnExtinguish;
				if(extinctionIcon && !extinctionIcon.active)
				{
					extinctionIcon.SetActiveRecursively(true);
				}


			    if (fillSprite)
			    {
			        perCent = 1;
			        // Keeps the bar at 0 when a hit drives the rate negative, for example 0.5
			        // minus a velocity of 1 gives -0.5.
			        if (currentEmissionrate < 0)
			        {
			            perCent = 0;
			        } else
			        {
			            perCent = currentEmissionrate / originalEmissionrate;
			        }

			        fillSprite.fillAmount = perCent;
					if(executeOnPercent != 0 && perCent < executeOnPercent)
					{
						Context context = new Context ();
						Execute(OnExtinction, context);
					}
			    }
				leftFireTime = 0;
				
				if (currentEmissionrate <= 0 && !extinctioned)
				{
					extinctioned = true;
					if(extinctionIcon)
						extinctionIcon.SetActiveRecursively(false);
					// With the collider off, no more particle collisions arrive until the relight
					// re-enables it.
					transform.GetComponent<Collider>().enabled = false;
					particleSmoke.Stop();
					pS.Stop();
					
					Context context = new Context();
					Execute(OnExtinction,context);
				}
		
			}
		} else if (incinderate)
		{
			// Hits on a fire that is already out restart the relight countdown, so continued
			// spraying keeps it out.
			incinderateTime = 0;
		}
	}

	/// <summary>
	/// Stops only the main particle system and leaves the smoke, collider and events alone; passing
	/// false keeps the fire counted as burning.
	/// </summary>
	public void Stop(bool extinct = true)
	{
		extinctioned = extinct;
		Ref.get(particle).Stop();
	}
	public void Play()
	{
		extinctioned = false;
		// Runs before originalEmissionrate is read, because Init is where that rate is captured.
		EnsureInitialized();
		ParticleSystem pS = Ref.get(particle);
		if(pS)
		{
			pS.Play();

			currentEmissionrate = originalEmissionrate;
			pS.emissionRate = currentEmissionrate;
			perCent = 1;
		}
	}
	
	//fire velocity and smoke

	protected override void Act()
	{
		base.Act();
		
		if( extinctionIcon && !hitOnce && extinctionIcon.active)
		{
			hitOnce = true;
			extinctionIcon.SetActiveRecursively(false);
		}
		if(!extinctioned)
		{
			if(!extinction)
			{
				// Regrowth runs only while the rate differs from the original. Lerp closes a
				// fraction of the gap each frame; with rate 5, original 10, a factor of 1 and a
				// frame of 0.02 s, the rate becomes 5.1.
				if(currentEmissionrate != originalEmissionrate)
				{
					ParticleSystem pS = Ref.get(particle);
					
					currentEmissionrate = Mathf.Lerp(currentEmissionrate,originalEmissionrate,smoothingEnflame * Time.deltaTime);
				    if (fillSprite)
				    {
				        perCent = 1;
				        if (currentEmissionrate < 0)
				        {
				            perCent = 0;
				        } else
				        {
				            perCent = currentEmissionrate / originalEmissionrate;
				        }

				        fillSprite.fillAmount = perCent;
				    }

					// Snaps to the original rate once within 0.01, because the Lerp only
					// approaches its target and would otherwise keep running.
					if(currentEmissionrate >= originalEmissionrate - 0.01)
					{ 
						currentEmissionrate = originalEmissionrate;
						perCent = 1;
					}

					if(pS)
					{
						pS.emissionRate = currentEmissionrate;
					}
				}
			} else
			{
				// Waits 0.5 s after the last hit before allowing regrowth and restoring the smoke
				// colour.
				if(leftFireTime < 0.5f)
				{
					leftFireTime += Time.deltaTime;
				} else
				{
					particleSmoke.startColor = originalSmokeColor;
					extinction = false;
				}
			}
		} else
		{
		    if (incinderate)
			{
                // After incinderateTimeLimit seconds without hits, clears the flags, empties both
                // systems of old particles, restarts at full rate, runs OnIncinderate and
                // re-enables the collider.
                if (incinderateTime < incinderateTimeLimit)
                {
                    incinderateTime += Time.deltaTime;
                } else
                {
                    incinderateTime = 0;
                    extinctioned = false;
                    extinction = false;
                    ParticleSystem pS = Ref.get(particle);
                    if (pS)
                    {
                        particleSmoke.startColor = originalSmokeColor;
                        particleSmoke.Clear();
                        currentEmissionrate = originalEmissionrate;
                        pS.emissionRate = currentEmissionrate;
                        perCent = 1;
                        pS.Clear();
                        pS.Play();
                    }
                    Context context = new Context();
                    Execute(OnIncinderate, context);
                    transform.GetComponent<Collider>().enabled = true;
                }
			}
		}
	}
}
