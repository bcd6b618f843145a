using UnityEngine;

using uSequencer;

#if UNITY_EDITOR
using UnityEditor;
using uSource.EditorUtils;
#endif  // UNITY_EDITOR

public class SetSampleCommand : Command
{
	public BuoyancyColliderContainer container;
	public int sampleRate = 1;
    public bool ignoreMaximum = false;
	
	override protected void Execute(Context context)
	{
		base.Execute(context);
		
		RTBuoycancyForce force = Ref.get<BuoyancyColliderContainer>(container).GetForce(context["CollidingObject"] as GameObject);

        if (force != null)
        {
            if (sampleRate <= 0)
            {
                force.SetKinematic(true);
            }
            else
            {
                force.SetKinematic(false);
                force.SetSampleRate(sampleRate, ignoreMaximum);
            }
        }
	}
	
	#if UNITY_EDITOR
	override public void NameGameobject()
	{
		base.NameGameobject();
		string rateString = sampleRate.ToString();
		namingBase.fullName = namingBase.order + "_" + namingBase.prefix + "Sample" + rateString + namingBase.uniqueEnding;    
		gameObject.name = namingBase.fullName;
	}
	#endif
}
