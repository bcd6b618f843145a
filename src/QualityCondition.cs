/*
 * Passes when the active quality level is the one whose name equals level.
 */
using UnityEngine;

public class QualityCondition : Condition
{
    public string level = "Fastest";

    public override bool CheckFulfilled (Context context = null)
    {
        if (base.CheckFulfilled (context)) {
            return true;
        }
string[] qualityLevels = QualitySettings.names;
int currentLevelIndex = -1;
		// The last matching name wins. A name absent from QualitySettings.names leaves -1, which
		// matches no level index.
		for(int i = 0; i  < qualityLevels.Length; i++){
			// The comparison is exact and case-sensitive.
			if(qualityLevels[i] == level){
				currentLevelIndex = i;
			}
		}
        return currentLevelIndex == QualitySettings.GetQualityLevel();
    }


    public override void NameGameobject ()
    {
        base.NameGameobject ();
        string contName = string.Empty;
        if (level == null) {
            contName = "Null";
        } else {
            contName = level;
        }
        namingBase.fullName = namingBase.order + "_" + namingBase.prefix + "QualityIs" + contName + namingBase.uniqueEnding;
        gameObject.name = namingBase.fullName;
    }
}
