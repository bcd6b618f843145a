/*
 * Starts a conversation through the scene's DialogSystem and passes this command along with it.
 * The conversation comes from the assigned text asset or, if none is assigned, is loaded from
 * Resources under a folder named after the current language. Init looks up the dialog system
 * before Execute uses it. Cancel and ForceFinish both mark the talked-to flag.
 */
using UnityEngine;


[ExecuteInEditMode]
public class ShowDialogCommand : Command
{
	public TextAsset conversationFile;
	public string conversationFileResourcePath;
	private DialogSystem dialogueSystem;
	public bool disableAfterText;
	public BoolGameFlag characterTalkedYet;
	public float timeToLive;
	public bool skippingAllowed;
	public bool onlyShowTextBetweenStartAndEnd = true;
	public bool useAudioTime = true;
	
	/// <summary>
	/// This is the language code used when no Localization instance exists.
	/// </summary>
	private string language = "DE";
	
	protected override void Init()
	{
		base.Init();
		dialogueSystem = (DialogSystem)FindObjectOfType(typeof(DialogSystem));
	}
	
	protected override void Execute( Context context )
	{
		// ExecuteInEditMode lets the component run in the editor, so execution outside play mode
		// stops here.
		if (!Application.isPlaying)
			return;

		if (Localization.instance != null)
			language = Localization.instance.currentLanguage;
		else
			language = "DE";
		
		// Once loaded, the asset stays in conversationFile, so a later language change does not
		// reload it.
		if (!conversationFile){
			// For example, language "EN" and path "Intro/Guard" load the asset at "EN/Intro/Guard"
			// in Resources.
			conversationFile = Resources.Load(language + "/" + conversationFileResourcePath) as TextAsset;
		}


		bool alreadyTalkedToCharacter = false;
		// Without a flag, the dialog is told the character has not been talked to yet.
		if (characterTalkedYet)
			alreadyTalkedToCharacter = characterTalkedYet.value;


		dialogueSystem.GetComponent<DialogSystem>().Ref().StartDialog( conversationFile, alreadyTalkedToCharacter, timeToLive, this, useAudioTime, skippingAllowed );
	}

	public override void NameGameobject()
	{
		base.NameGameobject();
		string cfname = (conversationFile == null) ? "Null" : conversationFile.name;

		namingBase.fullName = namingBase.order + "_" + namingBase.prefix + "ShowDialog" + cfname + namingBase.uniqueEnding;
		gameObject.name = namingBase.fullName;
	}
	
	
	protected override void Act()
	{
		base.Act();
		if (finished || !executing)
			return;

		if (!Application.isPlaying)
			return;

	}


	/// <summary>
	/// Sets and saves characterTalkedYet when one is assigned; Cancel and ForceFinish call it.
	/// </summary>
	void FinishSpeach(){
		if (characterTalkedYet){
			characterTalkedYet.value = true;
			characterTalkedYet.Save();
		}
	}

	/// <summary>
	/// The flag is marked before Finish completes the command.
	/// </summary>
	protected override void Cancel()
	{
		base.Cancel();
		FinishSpeach();
		Finish();
	}

	public override void ForceFinish(bool successful = true)
	{
		base.ForceFinish (successful);
		FinishSpeach();
	}

	public void ConvertConversationFileToResource(){
	}
	
}
