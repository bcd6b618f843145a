using System;
using System.Windows.Forms;
using UnityEngine;

/// <summary>
/// This command deletes a config file with the defined name.
/// </summary>
public class DeleteSaveGameCommand : Command {
	public string name = "NameOfSaveGame";

	protected override void Execute(Context context) {
		base.Execute(context);

		// The name comes only from the field; the generated object name uses the label "SetFloat".
		RTSaveGameManager.DeleteSaveGame(name);

	}

	public override void NameGameobject() {
		base.NameGameobject();

		namingBase.fullName = namingBase.order + "_" + namingBase.prefix +"SetFloat" + name + namingBase.uniqueEnding;
		gameObject.name = namingBase.fullName;
	}
}

/// <summary>
/// This  command loads a config file with the name of the referenced StringGameFlag, or with
/// the defined name.
/// </summary>
public class LoadSaveGameCommand : Command {
	public StringGameFlag flag;
	public string name = "NameOfSaveGame";

	protected override void Execute(Context context) {
		base.Execute(context);

		// The flag's value has priority; the name field is used only when no flag resolves.
		StringGameFlag tempStringFlag = Ref.get<StringGameFlag>(flag);
		if (tempStringFlag) {
			RTSaveGameManager.LoadSaveGame(tempStringFlag.value);
		} else {
			RTSaveGameManager.LoadSaveGame(name);
		}
		
	}

	public override void NameGameobject() {
		base.NameGameobject();
		
		namingBase.fullName = namingBase.order + "_" + namingBase.prefix +"Load" + name + namingBase.uniqueEnding;
		gameObject.name = namingBase.fullName;
	}

}

/// <summary>
/// This command saves a config file with the settings of all serializable RTSaveObjects.
/// </summary>
public class SaveSaveGameCommand : Command {
	public StringGameFlag flag;
	public string name = "NameOfSaveGame";

	protected override void Execute(Context context) {
		base.Execute(context);
		
		StringGameFlag tempStringFlag = Ref.get<StringGameFlag>(flag);
		RTSaveGameManager.SaveSaveGame(tempStringFlag ? tempStringFlag.value : name);
	}

	public override void NameGameobject() {
		base.NameGameobject();
		
		namingBase.fullName = namingBase.order + "_" + namingBase.prefix +"Save" + name + namingBase.uniqueEnding;
		gameObject.name = namingBase.fullName;
	}
}

/// <summary>
/// This command writes the current locatized name of a map into the linked StringGameFlag.
/// </summary>
//// Takes the Current Action string and replaces local strings
public class SetSaveStringCommand : Command {
	public StringGameFlag stringGameFlag;
	public StringGameFlag currentAction;
	
	/// <summary>
	/// Only stringGameFlag is replaced; currentAction keeps its original reference.
	/// </summary>
	public override void ReplaceReferences(ReferenceRepository refRep) {
		refRep.ReplaceReference<StringGameFlag>(ref stringGameFlag);
	}
	
	protected override void Execute(Context context) {
		base.Execute(context);
		
		StringGameFlag tempFlag = Ref.get<StringGameFlag>(stringGameFlag);
		
		
		if (tempFlag) {
			string tempValue = currentAction.value;
			Localization tempLoc = Localization.instance;
			// Localization.instance is dereferenced without a check. The raw value is kept only
			// when both the language and the action are empty; otherwise the action text is looked
			// up as a key.
			if (string.IsNullOrEmpty (tempLoc.currentLanguage) && string.IsNullOrEmpty (currentAction.value)) {
				tempValue = currentAction.value;
			} else {
				tempValue = tempLoc.Get (currentAction.value);
			}
			//Adding Time and Date.
			tempFlag.value = tempValue + "_" + System.DateTimeOffset.Now.Year.ToString() +"_"+ System.DateTimeOffset.Now.Month.ToString() +"_"+ System.DateTimeOffset.Now.Day.ToString() +"_"+ System.DateTimeOffset.Now.Hour.ToString() +"_"+  System.DateTimeOffset.Now.Minute.ToString() +"_"+ System.DateTimeOffset.Now.Second.ToString();
			
			// Saved right away so the stamped value persists.
			tempFlag.Save();
		} else {
			log("No condition connected to.");
			return;
		}
	}

	public override void NameGameobject() {
		base.NameGameobject();
		
		string tempName = string.Empty;
		
		if (stringGameFlag == null) {
			tempName = "Null";
		} else {
			tempName = stringGameFlag.gameObject.name;
		}
		namingBase.fullName = namingBase.order + "_" + namingBase.prefix +"SetString" + tempName + namingBase.uniqueEnding;
		name = namingBase.fullName;
	}
}
