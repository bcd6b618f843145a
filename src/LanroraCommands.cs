/*
 * A set of scripted commands for scene sequences, each deriving from Command and overriding
 * Execute to act once, optionally Act to advance per frame, Cancel to jump to an end state, and
 * NameGameobject to label its GameObject. Timed commands (emission rate, colour, fill cutoff,
 * rotation, shake) record a start value and a duration in Execute, set a started or moving flag,
 * step toward the target in Act using Time.deltaTime, and call Finish(true) once the duration has
 * passed. Instant commands set a property on the referenced component and return. Most targets are
 * read through get() or Ref.getObj before use, and several commands skip their work when that
 * yields nothing.
 */
using UnityEngine;
using System;
using System.Linq;


public class AdjustParticleEmissionRateCommand : Command
{
	/// <summary>
	/// Emission target; the rate is read and written on this system in Init, Execute and Act.
	/// </summary>
	public ParticleSystem particle;

	public float emissionRate = 1f;
	public float emissionFactor = 1f;
	/// <summary>
	/// Rate at the moment Execute runs; Init also fills it, but Execute overwrites it before
	/// computing the per-second step.
	/// </summary>
	float originalEmissionRate;
	/// <summary>
	/// Ramp duration in seconds; zero sets the rate at once instead of ramping.
	/// </summary>
	public float timeValue = 1f;
	bool started = false;
	float time;
	/// <summary>
	/// Rate change per second, applied in Act scaled by Time.deltaTime.
	/// </summary>
	float addValue;
	protected override void Init ()
	{
		base.Init ();
		originalEmissionRate = particle.get().emissionRate;
	}
	protected override void Execute (Context context)
	{
		var p = particle.get();
		if(p)
		{
			// Zero duration must be handled here, because the else branch divides by timeValue.
			if(timeValue == 0)
			{
				Finish(true);
				p.emissionRate = emissionRate;
			}
			else
			{
				time = 0;
				originalEmissionRate = p.emissionRate;
				// Example: a current rate of 10, a target of 30 and a timeValue of 2 give 10 per
				// second, so a 0.1 s frame adds 1.
				addValue = (emissionRate - originalEmissionRate)/timeValue;
				started = true;
			}
		}
		else
		{
			logWarning ("No Particle in AdjustParticleCommand");
		}
	}

	public override void NameGameobject()
	{
		base.NameGameobject ();
		string n = string.Empty;
		if(particle == null)
		{
			n = "Null";
		}
		else
		{
			n = particle.gameObject.name;
		}
		// Builds order_prefix, then the command label, then the target's name and uniqueEnding;
		// with order 3, prefix A and a system named Smoke this starts "3_AAdjustEmissionSmoke".
		// The other commands below use the same pattern.
		namingBase.fullName = namingBase.order + "_" + namingBase.prefix + "AdjustEmission"+n+namingBase.uniqueEnding;
		gameObject.name = namingBase.fullName;
	}

    protected override void Act()
    {
		base.Act ();
		if(started)
		{
			var p = particle.get();
			// The last frame snaps to the exact target, which removes rounding drift from summing
			// deltaTime steps, and finishes the command.
			if(time >= timeValue)
			{
				time = 0;
				started = false;
				p.emissionRate = emissionRate;
				Finish(true);
			}
			else
			{
				float curEmRate = p.emissionRate;
				curEmRate += addValue*Time.deltaTime;
				time += Time.deltaTime;
				// The direction of the ramp decides which bound clamps: a rising rate stops at the
				// target from above, a falling one from below, so a long frame cannot overshoot.
				if(addValue >= 0)
				{
					p.emissionRate = (curEmRate > emissionRate)?emissionRate:curEmRate;
				}
				else
				{
					p.emissionRate = (curEmRate < emissionRate)?emissionRate:curEmRate;
				}
			}
		}
	}
}



public class SetParticleEmitCommand : Command
{
	public bool emit;
	public ParticleSystem particle;
	public ParticleEmitter emitter;
	public bool killInstant;
	protected override void Execute (Context context)
	{
		base.Execute (context);
		// Both references are resolved; the ParticleSystem wins when present and the emitter is
		// used only when there is none.
		var p = particle.get();
		var e = emitter.get();
		if(p)
		{
			// Play and Stop are called only while the system's GameObject is active; an inactive
			// one is left untouched.
			if (p.gameObject.active) {
				if (emit) {
						p.Play ();
				} else {
						p.Stop ();
						if (killInstant) {
							// Clear removes particles already alive, so with killInstant the
							// effect vanishes at once instead of fading out.
							p.Clear ();
						}
				}
			}
		}
		else if(e)
		{
			e.emit = emit;
			if(!emit && killInstant)
			{
				e.ClearParticles ();
			}
		}
		else
		{
			logWarning("SetParticle is missing.");
		}
	}

	protected override void Cancel ()
	{
		base.Cancel ();
		// Reapplies the configured play or stop state to the ParticleSystem only; Clear is not
		// called and the emitter is not touched here.
		var p = particle.get();
		if(p && p.gameObject.active)
		{
			if(emit)
			{
				p.Play();
			}
			else
			{
				p.Stop();
			}
		}
 	}

	public override void NameGameobject()
	{
		base.NameGameobject ();
		string n = string.Empty;
		if(particle == null)
		{
			n = "Null";
		}
		else
		{
			n = particle.gameObject.name;
		}
		namingBase.fullName = namingBase.order + "_" + namingBase.prefix + "EmitParticle"+n+namingBase.uniqueEnding;
		gameObject.name = namingBase.fullName;
	}
}

public class ChangeInterpolateCommand : Command
{
	public Rigidbody rigi;
	public RigidbodyInterpolation mode;
	protected override void Execute (Context context)
	{
		base.Execute (context);
		// Sets the field directly without get(), so rigi must be assigned.
		rigi.interpolation = mode;
	}

	public override void NameGameobject()
	{
		base.NameGameobject ();
		string n = string.Empty;
		if(rigi == null)
		{
			n = "Null";
		}
		else
		{
			n = rigi.gameObject.name;
		}
		namingBase.fullName = namingBase.order + "_" + namingBase.prefix + "Interpolate"+n+namingBase.uniqueEnding;
		gameObject.name = namingBase.fullName;
	}
}


public class DisableColliderCommand : Command
{
	public Collider collider;
	public bool enabled = true;
	 protected override void Execute (Context context)
	{
		base.Execute (context);
		// Writes the field's value as given: true enables the collider, false disables it.
		collider.enabled = enabled;
	}

	public override void NameGameobject()
	{
		base.NameGameobject ();
		string n = string.Empty;
		if(collider == null)
		{
			n = "Null";
		}
		else
		{
			n = collider.gameObject.name;
		}
		namingBase.fullName = namingBase.order + "_" + namingBase.prefix + "ColliderEnable"+n+namingBase.uniqueEnding;
		gameObject.name = namingBase.fullName;
	}
}

public class SetKinematicCommand : Command
{
	public Rigidbody rigidBody;
	public bool isKinematic;
	 protected override void Execute (Context context)
	{
		base.Execute (context);
		Rigidbody body = rigidBody.get ();
		// A reference that resolves to nothing is skipped without a warning.
		if(body) {
			body.isKinematic = isKinematic;
		}
	}

	public override void NameGameobject()
	{
		base.NameGameobject ();
		string n = string.Empty;
		if(rigidBody == null)
		{
			n = "Null";
		}
		else
		{
			n = rigidBody.gameObject.name;
		}
		namingBase.fullName = namingBase.order + "_" + namingBase.prefix + "Setkinematic"+n+namingBase.uniqueEnding;
		gameObject.name = namingBase.fullName;
	}
}

public class ChangeColorCommand : Command
{
	public GameObject gameObj;
	public Color sourceColor;
	public Color targetColor;
	public float timeToChange;
	public bool changeChildren;
	public bool alphaOnly;
	public FloatGameFlag changeAlphaToFloatGameflag;
	/// <summary>
	/// Colour the lerp starts from; Init seeds it with sourceColor and Execute may replace it from
	/// the first widget when an alpha flag is set.
	/// </summary>
	Color currentColor;
	bool started;
	float timer;
	/// <summary>
	/// Widgets being recoloured, rebuilt on each Execute and reused by Act and Cancel.
	/// </summary>
	UIWidget[] childImage = new UIWidget[0];
	float originalAlpha;
	/// <summary>
	/// When true the fade targets each widget's own originalColor or originalalpha rather than
	/// targetColor.
	/// </summary>
	public bool changeToOriginal = false;
	protected override void Init ()
	{
		base.Init ();
		currentColor = sourceColor;
	}

	protected override void Cancel ()
	{
		base.Cancel ();
		GameObject gobj = Ref.getObj (gameObj);
		if(gobj)
		{
			started = false;
			if(changeChildren)
			{
				// An already filled list from a prior Execute is reused; the children are fetched
				// only when it is empty.
				if(childImage.Length == 0)
				{
					childImage = gameObj.transform.GetComponentsInChildren<UIWidget>();
				}
			}
			else
			{
				childImage = new UIWidget[0];
				if(gobj.GetComponent<UIWidget>())
				{
					childImage = new UIWidget[1];
					childImage[0] = gobj.GetComponent<UIWidget>();
				}
			}
			foreach(UIWidget childI in childImage)
			{
				DependsOn(childI);
				if(childI)
				{
					if(alphaOnly)
					{
						// Cancel snaps every widget straight to targetColor (or its alpha) and
						// then finishes.
						childI.alpha = targetColor.a;
					}
					else
					{
						childI.color = targetColor;
					}
				}
			}
		}
		Finish (true);
	}

	protected override void Execute (Context context)
	{

		GameObject gobj = Ref.getObj (gameObj);
		if(gobj)
		{
			FloatGameFlag changeAlphaToFloat = changeAlphaToFloatGameflag.get ();
			if(changeAlphaToFloat)
			{
				// Reads the colour from the list left by a prior run, before the list is rebuilt
				// below; on a first run the list is empty and currentColor keeps its earlier
				// value.
				if(childImage.Length != 0)
				{
					currentColor = childImage[0].color;
				}
				// The flag supplies the target alpha, capped at 1: a flag of 0.4 gives alpha 0.4,
				// a flag of 1.5 gives 1.
				if(changeAlphaToFloatGameflag.value < 1f)
				{
					targetColor = new Color(targetColor.r,targetColor.g,targetColor.b,changeAlphaToFloat.value);
				}
				else
				{
					targetColor = new Color(targetColor.r,targetColor.g,targetColor.b,1);
				}
			}

			if(changeChildren)
			{
				// With changeChildren every UIWidget under the object is collected; otherwise only
				// a widget on the object itself, or none.
				childImage = gobj.transform.GetComponentsInChildren<UIWidget>();
			}
			else
			{
				childImage = new UIWidget[0];
				if(gobj.GetComponent<UIWidget>())
				{
					childImage = new UIWidget[1];
					childImage[0] = gobj.GetComponent<UIWidget>();
				}
			}
			if(childImage.Length>0)
			{
				timer = 0;
				// Zero duration applies the end state at once and finishes, which also keeps Act
				// from dividing by zero.
				if(timeToChange == 0)
				{
					foreach(UIWidget childI in childImage)
					{
						DependsOn(childI);
						if(childI)
						{
							if(!changeToOriginal)
							{
								if(alphaOnly)
								{
									childI.alpha = targetColor.a;
								}
								else
								{
									childI.color = targetColor;
								}
							}
							else
							{
								if(alphaOnly)
								{
									childI.alpha = childI.originalalpha;
								}
								else
								{
									childI.color = childI.originalColor;
								}
							}
						}
					} 
					Finish(true);
				}
				else
				{
					started = true;
				}
			}
			else
			{
				// No widgets means nothing to fade, so the command finishes instead of waiting.
				logWarning ("ChangeColorCommand: There are no Imageobjects Scripts.");
				Finish (true);
			}
		}
		else
		{
			Finish (true);
		}

	}

	public override void NameGameobject()
	{
		base.NameGameobject ();
		string n = string.Empty;
		if(gameObj == null)
		{
			n = "Null";
		}
		else
		{
			n = gameObj.gameObject.name;
		}
		namingBase.fullName = namingBase.order + "_" + namingBase.prefix + "ChangeColor"+n+namingBase.uniqueEnding;
		gameObject.name = namingBase.fullName;
	}
	
	protected override void Act ()
	{
		base.Act ();
		GameObject gobj = Ref.getObj (gameObj);
		if(gobj)
		{
			if(started)
			{
				foreach(UIWidget childI in childImage)
				{
					DependsOn(childI);
					if(childI)
					{
						if(!changeToOriginal)
						{
							if(alphaOnly)
							{
								// Lerp clamps its fraction to 0..1, so timer/timeToChange above 1
								// holds the end colour rather than overshooting.
								childI.alpha = Mathf.Lerp(currentColor.a, targetColor.a, timer/timeToChange );
							}
							else
							{
								childI.color = Color.Lerp(currentColor, targetColor, timer/timeToChange);
							}
						}
						else
						{
							if(alphaOnly)
							{
								childI.alpha = Mathf.Lerp(currentColor.a,childI.originalColor.a, timer/timeToChange );
							}
							else
							{
								childI.color = Color.Lerp(currentColor, childI.originalColor, timer/timeToChange);
							}

						}
					}
				}
				// The end check runs before the timer grows, so the frame that reaches the
				// duration still draws the full target; with timeToChange 1 and 0.25 s frames,
				// fractions 0, 0.25, 0.5, 0.75 and 1 are drawn and the fifth Act finishes.
				if(timer >= timeToChange)
				{
					Finish(true);
					started = false;
				}
				timer += Time.deltaTime;
			}
		}
	}
}

public class SetCutOffCommand : Command
{
    public UIFilledSprite imageToCut;
    public UIFilledSprite.FillDirection fillDirection;
    /// <summary>
    /// When this flag resolves, its value replaces the fixed value as the target fill.
    /// </summary>
    public FloatGameFlag xCut;
    public float value;
    public bool reverse;
    public float time = 1f;
    float currentTime;
    bool started;
    /// <summary>
    /// Total fill change, fixed in Execute so that each frame adds an equal share.
    /// </summary>
    float deltaX;
    protected override void Execute(Context context)
    {
        var image = imageToCut.get();
        if (image)
        {
            currentTime = 0;

            float newValue = (xCut.get() != null) ? xCut.get().value : value;

            // The change is measured from the current fillAmount, so a new run starts wherever the
            // last one stopped.
            deltaX = newValue - image.fillAmount;

            image.fillDirection = fillDirection;
            image.invert = reverse;
            if(time == 0)
            {
                image.fillAmount = newValue;
                Finish(true);
            }
            else
            {
                started = true;
            }
        }
   }

    protected override void Cancel()
    {
        base.Cancel();
        var image = imageToCut.get();
        if (image)
        {
            float newValue = (xCut.get() != null) ? xCut.get().value : value;
            if(started)
            {
                // Cancel jumps to the final fill only while a ramp is running; an instant or
                // finished run is left alone.
                image.fillAmount = newValue;
                started = false;
                Finish(true);
            }
        }
    }

    public override void NameGameobject()
    {
        base.NameGameobject();
        string n = string.Empty;
        if (imageToCut == null)
        {
            n = "Null";
        }
        else
        {
            n = imageToCut.gameObject.name;
        }
        namingBase.fullName = namingBase.order + "_" + namingBase.prefix + "SetCutOff" + n + namingBase.uniqueEnding;
        gameObject.name = namingBase.fullName;
    }

    protected override void Act()
    {
        base.Act();
        var image = imageToCut.get();
        if (image && started)
        {
            if (currentTime < time)
            {
                currentTime += Time.deltaTime;
                // Each frame adds deltaX scaled by its share of the duration.
                float deltaValue = deltaX * (Time.deltaTime / time);
                if (currentTime > time)
                {
                    // On the frame that passes the duration only the part up to time is applied,
                    // so the sum lands on the target. Example: fill 0.2 to 0.8 over 1 s with 0.4 s
                    // frames adds 0.24, 0.24, then 0.6 × 0.2 = 0.12, giving 0.8; the next Act
                    // finishes.
                    deltaValue = deltaX * ((Time.deltaTime - (currentTime - time)) / time);
                }
                image.fillAmount += deltaValue;
            }
            else
            {
                started = false;
                Finish(true);
            }
        }
    }
}
public class SetLocalizeTextCommand : Command
{
	public UILocalize localize;
	public string key = string.Empty;
	 protected override void Execute (Context context)
	{
		base.Execute (context);
		localize.key = key;
		// Setting the key alone does not change the shown text; Localize reapplies it.
		localize.Localize ();
	}
	
	public override void NameGameobject()
	{
		base.NameGameobject ();
		string n = string.Empty;
		if(localize == null)
		{
			n = "Null";
		}
		else
		{
			n = localize.gameObject.name;
		}
		// The key is also part of the name, so commands on the same object are told apart by key.
		namingBase.fullName = namingBase.order + "_" + namingBase.prefix + "Localize"+n+"To"+key+namingBase.uniqueEnding;
		gameObject.name = namingBase.fullName;
	}
}

public class SetTextCommand : Command
{
	public string text = string.Empty;
	public UILabel textObject;
	public UILabel getTextFromTextObject;
	public bool addText;
	public int digits = 2;
	public IntGameFlag intGameFlag1;
	public IntGameFlag intGameFlag2;
	public FloatGameFlag floatGameFlag1;
	public FloatGameFlag floatGameFlag2;
	KGFUILocalize Loca;
	/// <summary>
	/// Passed to Util.GetFloatToString; replaced by the KGFUILocalize result when that component is
	/// on this object.
	/// </summary>
	string seperator ="NoLoca";
	public bool showAsTime;
	protected override void Execute (Context context)
	{
		base.Execute (context);
		var label = textObject.get();
		if(label)
		{

			Loca = transform.GetComponent<KGFUILocalize>();
			if(Loca)
			{
				seperator = Loca.Localize();
			}
			// The old text is kept before clearing so that addText can prepend it.
			string temp = label.text;
			label.text = string.Empty;
			string t = text;
			// A source label overrides the text field as the template.
			if(getTextFromTextObject.get())
			{
				t = getTextFromTextObject.get().text;
			}
			// Only the last occurrence of each placeholder is replaced; Int2 may come before or
			// after Int1, as a translation may reorder them.
			if(t.Contains("Int1") && intGameFlag1.get() != null)
			{
				var l = t.LastIndexOf ("Int1");
				var first = t.Substring (0, l);
				if(t.Contains("Int2") && intGameFlag2.get() != null)
				{
					// The offset 4 is the length of "Int1" and "Int2"; the float branch uses 6 for
					// "Float1" and "Float2".
					var end = t.Substring (l + 4);
					// Example: "Int1 of Int2" with flags 3 and 7 gives "3 of 7"; Int2 is searched
					// again after the first substitution because its index may have moved.
					t = first + intGameFlag1.get().value + end;
					var l2 = t.LastIndexOf ("Int2");
					t = t.Substring (0, l2) + intGameFlag2.get().value + t.Substring (l2 + 4);
				}
				else
				{
					var end = t.Substring (l + 4);
					t = first + intGameFlag1.get().value + end;
				}
			}
			if(t.Contains("Float1") && floatGameFlag1.get() != null)
			{
				var l = t.LastIndexOf ("Float1");
				var first = t.Substring (0, l);
				if(t.Contains("Float2") && floatGameFlag2.get() != null)
				{
					var end = t.Substring (l + 6);
					t = first + floatGameFlag1.get().value.ToString () + end;
					var l2 = t.LastIndexOf ("Float2");
					t = t.Substring (0, l2) + floatGameFlag2.get().value.ToString() + t.Substring (l2 + 6);
				}
				else
				{
					// With only Float1 set, t becomes the formatted value alone, either as a
					// number with digits decimals or as a time string, and the surrounding
					// template text is not kept.
					if(!showAsTime)
					{
						t = Util.GetFloatToString(floatGameFlag1.get().value, digits,seperator, true);
					}
					else
					{
						t = Util.GetFloatTimeToString(floatGameFlag1.get().value);
					}
				}
				
			}
			if(addText)
			{
				t = temp+t;
			}
			label.text = t;
		}
	}
	
	public override void NameGameobject()
	{
		base.NameGameobject ();
		string n = string.Empty;
		if(textObject == null)
		{
			n = "Null";
		}
		else
		{
			n = textObject.gameObject.name;
		}
		namingBase.fullName = namingBase.order + "_" + namingBase.prefix + "SetText"+n+namingBase.uniqueEnding;
		gameObject.name = namingBase.fullName;
	}
}

public class SetTooltipCommand : Command
{
	public CallToolTip tooltip;
	public string key = string.Empty;
	protected override void Execute (Context context)
	{
		base.Execute (context);
		// Only the tip key is stored; the tooltip component reads it when shown.
		tooltip.tip = key;
	}
	
	public override void NameGameobject()
	{
		base.NameGameobject ();
		string n = string.Empty;
		if(tooltip == null)
		{
			n = "Null";
		}
		else
		{
			n = tooltip.gameObject.name;
		}
		namingBase.fullName = namingBase.order + "_" + namingBase.prefix + "SetTooltip"+n+"To"+key+namingBase.uniqueEnding;
		gameObject.name = namingBase.fullName;
	}
}
public class SetVoiceOverCommand : Command
{
	public string language = "DE";
	protected override void Execute (Context context)
	{
		base.Execute (context);
		// PlayerPrefs keeps the voice language between sessions under this key; it affects only
		// code that reads it later.
		PlayerPrefs.SetString("LanguageVoiceOver",language);
	}
}

public class UpdateLocalizationCommand : Command
{
	public string language;
    public UILocalize[] localizes;
	protected override void Execute (Context context)
	{
		base.Execute (context);
		Localization localization = Localization.instance;
		// The language is set globally first, then only the listed UILocalize components are
		// refreshed at once; null or destroyed entries are skipped.
		localization.currentLanguage = language;
		foreach(var l in localizes)
        {
			if (l)
				l.Localize();
        }
	}
	
	public override void NameGameobject()
	{
		base.NameGameobject ();
		// The language code forms the name part, since this command has no single target object.
		string n = language;
		namingBase.fullName = namingBase.order + "_" + namingBase.prefix + "UpdateLocalization"+n+namingBase.uniqueEnding;

		gameObject.name = namingBase.fullName;
	}
}
public class PositionCommand : Command
{
	public Transform obj;
	public Transform setToObj;
	public bool ignoreY;

	public Vector3 target = Vector3.zero;
	protected override void Execute (Context context)
	{
		base.Execute (context);
		// Records whether this command made the body kinematic, so that only that change is undone
		// at the end.
		var changedRigiToKinematic = false;
		var o = obj.get ();
		var pos = (setToObj)?setToObj.get():null;
		DependsOnTransform(pos);

		// A non-kinematic body is made kinematic for the move so the teleport is not fought by
		// physics, and restored afterwards.
		if(o.GetComponent<Rigidbody>() && !o.GetComponent<Rigidbody>().isKinematic)
		{
			changedRigiToKinematic = true;
			o.GetComponent<Rigidbody>().isKinematic = true;
		}
		// ignoreY takes x and z from the source and keeps the object's own height.
		if(ignoreY)
		{
			if(setToObj)
			{
				o.position = new Vector3(pos.position.x, o.position.y, pos.position.z);
			}
			else
			{
				o.position = new Vector3(target.x, o.position.y, target.z);
			}
		}
		else
		{
			if(setToObj)
			{
				o.position = pos.position;
			}
			else
			{
				o.position = target;
			}
		}

		// A first person controller is also given the position through PositionController; it
		// receives the full source or target position even when ignoreY is set.
		var check = obj.GetComponent<RTRaycastFirstPersonContoller>();
		if(check)
		{
			if(setToObj)
			{
				check.PositionController(pos.position);
			}
			else
			{
				check.PositionController(target);
			}
		}

		if(changedRigiToKinematic)
		{
			o.GetComponent<Rigidbody>().isKinematic = false;
		}
	}

	public override void NameGameobject()
	{
		base.NameGameobject ();
		string a = string.Empty;
		if(obj == null)
		{
			a = "Null";
		}
		else
		{
			a = obj.gameObject.name;
		}
		namingBase.fullName = namingBase.order + "_" + namingBase.prefix + "Position"+a+namingBase.uniqueEnding;
		gameObject.name = namingBase.fullName;
    }
}

public class RotationCommand  : Command
{
	public Transform trans;
    public Transform setToObj;
    public float timeToChange;
    public Vector3 rotation = Vector3.zero;
    float timer;
    bool started;
    protected override void Execute (Context context)
	{
		var rot = (setToObj)?setToObj.get():null;
		DependsOnTransform(rot);
        var t = trans.get();
        // Nothing happens unless setToObj resolves; the command then just finishes.
        if(rot)
        {
            timer = 0;
            // Zero duration copies the rotation at once and finishes, which also avoids dividing
            // by zero in Act.
            if (timeToChange == 0)
            {
				Debug.Log ("notime");
				if(setToObj)
				{
					trans.rotation = rot.rotation;
				}
				else
				{
					trans.Rotate(rotation,Space.World);
				}
                Finish(true);
            }
            else
            {
                started = true;
            }
        }
        else
        {
            Finish(true);
        }
    }

    protected override void Act()
    {
        base.Act();
		var rot = (setToObj)?setToObj.get():null;
        var t = trans.get();
        if (rot)
        {
            if(started)
            {
				if(setToObj)
				{
					// Each frame lerps from the already moved rotation by timer/timeToChange, so
					// the turn eases quickly at first and reaches the target once the fraction
					// reaches 1.
					t.rotation = Quaternion.Lerp(t.rotation, setToObj.rotation, timer / timeToChange);
				}
                
                // As in ChangeColorCommand, the end check comes before the timer update, so the
                // last frame applies the full rotation.
                if (timer >= timeToChange)
                {
                    Finish(true);
                    started = false;
                }
                timer += Time.deltaTime;
            }
        }
    }

    public override void NameGameobject()
    {
        base.NameGameobject();
        string n = string.Empty;
        if (trans == null)
        {
            n = "Null";
        }
        else
        {
            n = trans.gameObject.name;
        }
        namingBase.fullName = namingBase.order + "_" + namingBase.prefix + "Rotation" + n + namingBase.uniqueEnding;
        gameObject.name = namingBase.fullName;
    }
}

public class SetQuaternionCommand  : Command
{
	public Transform trans;
	public Transform setToObject;
	public Quaternion rotation = Quaternion.identity;

	protected override void Execute (Context context)
	{
		base.Execute (context);
		var toObj = (setToObject)?setToObject.get():null;
		DependsOnTransform(toObj);
		// A given object's rotation is copied; otherwise the stored quaternion is applied in world
		// space.
		if(setToObject)
		{
			trans.rotation = toObj.rotation;
		}
		else
		{
			trans.rotation = rotation;
		}
	}

	public override void NameGameobject()
	{
		base.NameGameobject ();
		string n = string.Empty;
		if(trans == null)
		{
			n = "Null";
		}
		else
		{
			n = trans.gameObject.name;
		}
		namingBase.fullName = namingBase.order + "_" + namingBase.prefix + "Quaternion"+n+namingBase.uniqueEnding;
		gameObject.name = namingBase.fullName;
	}
}

public class ShakeCommand : Command
{
	public GameObject shakeObject;
	public Vector3 jitterPosition;
	public Vector3 jitterRotation;
	public float time = 1f;
	float currentTime;
	bool moving;
	/// <summary>
	/// Pose before shaking; every jitter is drawn around it and it is restored at the end.
	/// </summary>
	Vector3 savedPos;
	Quaternion savedRot;
	protected override void Execute (Context context)
	{
		currentTime = 0;

		var so = Ref.getObj (shakeObject);
		RTComponent.DependsOnTransform (so);
		if (so) {
				savedPos = so.transform.position;
				savedRot = so.transform.rotation;
		}
		
		// Zero duration finishes without moving the object.
		if(time == 0)
		{
			Finish(true);
		}
		else
		{
			moving = true;
		}
	}

	/// <summary>
	/// Puts the object back at the pose saved in Execute.
	/// </summary>
	void RePosition()
	{
			var so = Ref.getObj (shakeObject);
			if (so) {
				so.transform.position = savedPos;
				so.transform.rotation = savedRot;
		}
	}

	protected override void Cancel ()
	{
		base.Cancel ();
		// Cancel restores the pose only while a shake is running.
		if(moving)
		{
			RePosition();
			Finish(true);
		}
	}

	public override void NameGameobject()
	{
		base.NameGameobject ();
		string n = string.Empty;
		if(shakeObject == null)
		{
			n = "Null";
		}
		else
		{
			n = shakeObject.gameObject.name;
		}
		namingBase.fullName = namingBase.order + "_" + namingBase.prefix + "Shake"+n+namingBase.uniqueEnding;
		gameObject.name = namingBase.fullName;
	}
	
	protected override void Act ()
	{
		base.Act ();
		if(moving)
		{
			if(currentTime < time)
			{
				currentTime += Time.deltaTime;
				// Each axis is drawn anew each frame within plus or minus its jitter around the
				// saved value; with savedPos.x 2 and jitterPosition.x 0.1, x lies between 1.9 and
				// 2.1.
				Vector3 newPos = new Vector3(UnityEngine.Random.Range(savedPos.x-jitterPosition.x,savedPos.x+jitterPosition.x),
				                             UnityEngine.Random.Range(savedPos.y-jitterPosition.y,savedPos.y+jitterPosition.y),
				                             UnityEngine.Random.Range(savedPos.z-jitterPosition.z,savedPos.z+jitterPosition.z));
				// Rotation jitter is applied to the saved Euler angles in degrees, then written
				// back as eulerAngles.
				Vector3 newRot = new Vector3(UnityEngine.Random.Range(savedRot.eulerAngles.x-jitterRotation.x,savedRot.eulerAngles.x+jitterRotation.x),
				                             UnityEngine.Random.Range(savedRot.eulerAngles.y-jitterRotation.y,savedRot.eulerAngles.y+jitterRotation.y),
				                             UnityEngine.Random.Range(savedRot.eulerAngles.z-jitterRotation.z,savedRot.eulerAngles.z+jitterRotation.z));
				
				var so = Ref.getObj (shakeObject);
				if (so) {
					so.transform.position = newPos;
					so.transform.eulerAngles = newRot;
				}

			}
			else
			{
				// When the time is up the pose is restored and the command finishes.
				RePosition();
				moving = false;
				Finish(true);
			}
		}
	}
}


public class TakeLocalTransformCommand : Command
{
	public Transform controlledObject;
	public Transform target;
	public Transform sourceParentTransform;
	public Transform targetParentTransform;

	protected override void Execute (Context context)
	{
		base.Execute (context);
		Transform originalTarget = target.get();
		if (!originalTarget) {
			return;
		}
		DependsOnTransform(originalTarget);
		
		// Expresses the target's position relative to the source parent; with the source parent at
		// (10,0,0) and the target at (12,0,0), both unrotated and unscaled, this gives (2,0,0).
		Vector3 localPosition = sourceParentTransform.InverseTransformPoint( originalTarget.position );
		
		// The target's rotation relative to the source parent, found by undoing the parent's
		// rotation.
		Quaternion rotationLocal = Quaternion.Inverse( sourceParentTransform.rotation ) * originalTarget.rotation;
		
		print ("Orig " + originalTarget.rotation.eulerAngles);
		print ("rotationLocal " + rotationLocal.eulerAngles);
		
		// The relative rotation is applied again under the target parent, so the controlled object
		// keeps the same orientation toward it.
		controlledObject.rotation =  targetParentTransform.rotation * rotationLocal;
		
		// The local offset is placed under the target parent; continuing the example, a target
		// parent at (0,5,0) puts the object at (2,5,0).
		controlledObject.position = targetParentTransform.TransformPoint( localPosition );
		print ("rotationNew " + controlledObject.rotation.eulerAngles);
		
		// Scale is copied as a raw local value, without converting between the two parents.
		controlledObject.localScale = originalTarget.localScale;
	}

	public override void NameGameobject()
	{
		base.NameGameobject ();
		string n = string.Empty;
		if(controlledObject == null)
		{
			n = "Null";
		}
		else
		{
			n = controlledObject.gameObject.name;
		}
		namingBase.fullName = namingBase.order + "_" + namingBase.prefix + "TakeLocalTransform"+n+namingBase.uniqueEnding;
		gameObject.name = namingBase.fullName;
	}
}
