using UnityEngine;


using uSequencer;

#if UNITY_EDITOR
using UnityEditor;
using uSource.EditorUtils;
#endif  // UNITY_EDITOR

public class PlayFireCommand : Command {

	public Fire fire;
	public bool extinctOnStop = false;
    public bool play = true;

	override protected void Execute(Context context)
	{
		base.Execute(context);
		
		Fire f = Ref.get<Fire>(fire);

        if(f != null)
        {
            if(play)
                f.Play();
            else
                f.Stop(extinctOnStop);
		}
	}

	#if UNITY_EDITOR
	override public void NameGameobject()
	{
		base.NameGameobject();
		
		string nameString = string.Empty;
		
		if(fire == null)
		nameString = "Null";
		else
		nameString = fire.gameObject.name;
		
		namingBase.fullName = namingBase.order + "_" + namingBase.prefix + "PlayFire" + nameString + namingBase.uniqueEnding;    
		gameObject.name = namingBase.fullName;
	}
	#endif
}
