/*
 * When run, copies a float flag's value into a UI slider, doing nothing if either cannot be
 * resolved. The object is named ChangeSlider plus the slider's name.
 */
using UnityEngine;

public class ChangeSliderCommand : Command 
{
	public FloatGameFlag gameFlag;
	public UISlider slider;
	
	protected override void Execute(Context context)
	{
		base.Execute(context);
		
		var slider = this.slider.Get<UISlider>();
		var flag = gameFlag.Get<FloatGameFlag>();

		if(flag && slider)
		{
			var f = flag.value;
			
			// Clamps the value to 0..1 before it is shown: 1.4 becomes 1 and -0.2 becomes 0.
			f = f < 0 ? 0 : f;
			f = f > 1 ? 1 : f;
			
			slider.sliderValue = f;
		}
	}

	public override void NameGameobject ()
	{
		base.NameGameobject ();
		
		string name = string.Empty;
		
		if(slider == null)
		{
			name = "Null";
		}
		else
		{
			name = slider.gameObject.name;
		}
		namingBase.fullName = namingBase.order + "_" + namingBase.prefix + "ChangeSlider" + name + namingBase.uniqueEnding;
		gameObject.name = namingBase.fullName;
	}	
}
