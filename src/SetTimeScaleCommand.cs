using UnityEngine;

/// <summary>
/// Command that sets or steps the game time scale through a TimeScaleController, or pauses it,
/// depending on the chosen modifier.
/// </summary>
public class SetTimeScaleCommand : Command
{			
	public TimeScaleController timeScaleController;
	public SetModifier modifier;
	public bool keepPaused;
	public float timeScale = 1.0f;
	
	public SetTimeScaleCommand() 
	{
	}
	
	protected override void Execute(Context context)
	{
		base.Execute(context);
		
		TimeScaleController controller = Ref.get(timeScaleController);
		
		switch (modifier)
		{
		    // Only Value uses the timeScale field, and the other modes work from the current
		    // Time.timeScale: from 1.0, AddTime asks for 2, SubTime for 0, MulTime for 2 and
		    // DivTime for 0.5, each passed through SetTimeScaleClipped.
		    case SetModifier.Value:
				controller.SetTimeScaleClipped(timeScale);
				break;
			case SetModifier.AddTime:
				controller.SetTimeScaleClipped(Time.timeScale + 1.0f);
				break;
			case SetModifier.SubTime:
				controller.SetTimeScaleClipped(Time.timeScale - 1.0f);
				break;
			case SetModifier.MulTime:
				controller.SetTimeScaleClipped(Time.timeScale * 2.0f);
				break;
			case SetModifier.DivTime:
				controller.SetTimeScaleClipped(Time.timeScale / 2.0f);
				break;
			case SetModifier.Pause:
				// Without keepPaused, Pause is called on every execution; with it, Pause is called
				// only when the controller is not already paused.
				if (!keepPaused)
				{
					controller.Pause();
				}
				else if(!controller.paused)
				{
					controller.Pause();
				}
		        break;

		}
	}
	
	public override void NameGameobject()
	{
		base.NameGameobject();
		
		string val = modifier.ToString();	
		
		namingBase.fullName = namingBase.order + "_" + namingBase.prefix + "SetInt" + val + namingBase.uniqueEnding;
		gameObject.name = namingBase.fullName;
	}
	
	public enum SetModifier
	{
		Value,
		AddTime,
		SubTime,
		MulTime,
		DivTime,
		Pause,
	}
}
