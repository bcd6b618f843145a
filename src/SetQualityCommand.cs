using UnityEngine;


/// <summary>
/// Command that selects the Unity quality level whose name equals level, and then asks the
/// QualityManager singleton, if present, to refresh.
/// </summary>
public class SetQualityCommand : Command
{			
    public string level = "Fastest";

	public SetQualityCommand() 
	{
	}

	protected override void Execute(Context context)
	{
		base.Execute(context);
		
		string[] names = QualitySettings.names;
		for(int i=0; i < names.Length; ++i)
		{
			// The match is exact and case-sensitive; if no name matches, the quality level stays
			// as it was, but Refresh still runs.
			if (names[i] == level)
			{
				QualitySettings.SetQualityLevel(i, true);
			}
		}		
			
		if(QualityManager.Instance)
		{
			QualityManager.Instance.Refresh();
		}
	}
	
	public override void NameGameobject()
	{
		base.NameGameobject();
		
		string val = string.Empty;	
		
		if (level == null)
		{
			val = "Null";
		}
		else
		{
			val = level;
		}
		namingBase.fullName = namingBase.order + "_" + namingBase.prefix + "QualityTo" + val + namingBase.uniqueEnding;
		gameObject.name = namingBase.fullName;
	}
}
