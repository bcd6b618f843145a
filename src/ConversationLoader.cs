/*
 * Parses a tab-separated dialogue script into ConversationState components on this GameObject,
 * filling each with command, condition and option objects. loadConversation resets the per-load
 * state, opens the shared reader on either the attached text asset or testDialogText, and calls
 * readStates. readStates calls readState once per top-level block, and readState hands each line
 * to readStatesLine, which builds conditions through readCondition and commands through
 * readAction, recursing into readState for labelled states and indented option branches. Game
 * flags named in the script are found or created by CheckForFlag and cached for the load, while
 * "!! Def Role" lines fill the alias-to-name map used for speakers.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections.Generic;


public class ConversationLoader : RTBase
{

	/// <summary>
	/// Cloned by CheckForFlag when a named flag has no GameObject in the scene; later code reads a
	/// BoolGameFlag from the bool clone and an IntGameFlag from the int clone.
	/// </summary>
	public GameObject testPrefabBool;
	public GameObject testPrefabInt;
	/// <summary>
	/// Optional; flags created from the prefabs are added to its boolFlags or intFlags lists.
	/// </summary>
	public GameFlagUpdater testUpdater;

    /// <summary>
    /// True reads conversationFile and builds voice-over file names; false reads testDialogText and
    /// leaves soundFileName unset.
    /// </summary>
    public bool normalLoader = true;

    public BoolGameFlag configurePreStart;

	public Conversation conversation;
	public TextAsset conversationFile;
    public string testDialogText = string.Empty;
	private DialogSystem system;
	/// <summary>
	/// Flags already resolved during the current load, matched by GameObject name; cleared at the
	/// start of each load.
	/// </summary>
	private List<Persistable> foundFlags = new List<Persistable> ();
	/// <summary>
	/// Shared by every readLine call, so nested readState calls consume lines in file order from
	/// one cursor.
	/// </summary>
	private StringReader reader;
    private ConversationState currentState;
    /// <summary>
    /// Maps the role alias from the script's fifth column to a role name.
    /// </summary>
    private Dictionary<string, string> roleNameByAlias;

	void Start ()
	{
		system = gameObject.GetComponent<DialogSystem> ();
	}

	/// <summary>
	/// Afterwards speakerName holds the names for aliases "1" to roleCount in that order, so the
	/// script has to define its roles with exactly those aliases or the dictionary lookup throws.
	/// </summary>
	public void loadConversation ()
	{
		
		// loadConversation can be called before Unity has run Start, so the DialogSystem is
		// fetched here.
		if (system == null) {
			Start ();
		}

        if (normalLoader && conversationFile == null) {
            Debug.LogError ("ConversationLoader.loadConversation() failed: No conversation File attached to character!");
            return;
        }

		if (!system){
		system = gameObject.GetComponent<DialogSystem> ();
	    }

		foundFlags.Clear ();
		// Reset because readGlobalAction counts each role definition while parsing.
		system.roleCount = 0;
        if (normalLoader) {
            reader = new StringReader(conversationFile.text);
        } else {
            reader = new StringReader(testDialogText);
        }
		conversation = new Conversation ();
		roleNameByAlias = new Dictionary<string,string> ();


		readStates ();

        // With two role lines using aliases 1 and 2, roleCount is 2 and speakerName becomes the
        // names for 1 and 2, in that order.
        system.speakerName = new string[system.roleCount];
		for (int i = 1; i <= system.roleCount; i++) {
			system.speakerName [i - 1] = roleNameByAlias [i.ToString ()];
		}
	}

	/// <summary>
	/// Resolves a flag name in three steps: the per-load cache, then a scene-wide GameObject.Find,
	/// then a fresh clone of the bool or int prefab named after the flag. The cache and Find ignore
	/// flagType, so a name already seen as a bool comes back as that component even when int is
	/// asked for. Any flagType other than bool or int with no existing object yields null.
	/// </summary>
	private Persistable CheckForFlag (string flagName, string flagType = "bool")
	{
		Persistable tmpFlag = null;

		foreach (Persistable flag in foundFlags) {
			if (flag.gameObject.name == flagName) {
				return flag;
			}
		}

		GameObject tmpObj = GameObject.Find (flagName);
		
		if (tmpObj != null) {
			tmpFlag = tmpObj.GetComponent<Persistable> ();
		}
		
		if (tmpFlag != null) {
			foundFlags.Add (tmpFlag);
			return tmpFlag;
		} else {
			if(flagType == "bool")
			{
				GameObject newFlag = (GameObject)Instantiate(testPrefabBool);
				// Naming the clone after the flag lets the cache and GameObject.Find match it on
				// later lookups.
				newFlag.name = flagName;
				tmpFlag = newFlag.GetComponent<Persistable> ();
				foundFlags.Add(tmpFlag);
				if(testUpdater)
				{
					testUpdater.boolFlags.Add(newFlag.GetComponent<BoolGameFlag>());
				}
			}
			if(flagType == "int")
			{
				GameObject newFlag = (GameObject)Instantiate(testPrefabInt);
				newFlag.name = flagName;
				tmpFlag = newFlag.GetComponent<Persistable> ();
				foundFlags.Add(tmpFlag);
				if(testUpdater)
				{
					testUpdater.intFlags.Add(newFlag.GetComponent<IntGameFlag>());
				}
			}
		}

		return tmpFlag;
	}

	/// <summary>
	/// Returns the next meaningful line, or null at end of input. Everything from the first // on
	/// is dropped, even inside quoted text, and lines that are then blank are skipped recursively.
	/// </summary>
	private string readLine (StringReader reader)
	{
		string line = reader.ReadLine ();
		if (line == null)
			return null;
		if (line.Contains ("//"))
			line = line.Remove (line.IndexOf ("//"));
		if (line.Trim () == String.Empty)
			return readLine (reader);
		return line;
	}

	/// <summary>
	/// Handles "!!" lines, which define data rather than produce commands, so it returns null in
	/// every case. For "Def Role" the talk column holds alias and name: talk "1 Guard" stores alias
	/// 1 for Guard, adds a RoleAssignment for Guard if none exists and increments roleCount. Every
	/// Def and Language-Columns line clears talkStr so no speech is built from it.
	/// </summary>
	private ConversationCommand readGlobalAction (string functionStr, string paramsStr, string roleAliasStr, ref string talkStr)
	{
		if (functionStr == "Def") {
			string type = paramsStr.Trim ();
			string key = string.Empty;
			string val = string.Empty;
			string[] defParts = talkStr.Split (" ".ToCharArray (), 2, StringSplitOptions.RemoveEmptyEntries);
			// RecordingPath definitions are not split into key and value; every other type needs
			// at least two words in the talk column or the index access throws.
			if (type != "RecordingPath") {
				key = defParts [0].Trim ();
				val = defParts [1].Trim ();
			}
			if (type == "Role") {
				roleNameByAlias.Add (key, val);
				if (conversation.getRoleAssignment (val) == null)
					conversation.RoleAssignments.Add (new Conversation.RoleAssignment (val));
				talkStr = string.Empty;
				system.roleCount++;
				return null;
			}
			
			
			talkStr = string.Empty;
			
			
		}
		
		if (functionStr == "Language-Columns") {
			talkStr = string.Empty;
		}
		return null;
	}

	/// <summary>
	/// Handles "!" lines, adding one command component per line to this GameObject; unknown
	/// function names are logged and give null.
	/// </summary>
	private ConversationCommand readNormalAction (ConversationState currentState, string functionStr, string paramsStr, string roleAliasStr)
	{
		if (functionStr == "Wait") {
			ConversationCommandWait cmd = gameObject.AddComponent<ConversationCommandWait> ();
			// float.Parse uses the current culture, so the decimal separator in the script must
			// match it.
			cmd.waitTime = float.Parse (paramsStr);
			return cmd;
		}
		if (functionStr == "SetGameFlag") {
			ConversationCommandGameFlag cmd = gameObject.AddComponent<ConversationCommandGameFlag>();
			cmd.parameters = paramsStr;
			string[] values = paramsStr.Split(" ".ToCharArray(), 2, StringSplitOptions.RemoveEmptyEntries);
			string flagNameStr = values[0].Trim();
			string value = values[1].Trim();
			int intValue = int.Parse(value);
			cmd.value = intValue;
			// Values above 1 mark an int flag, 0 and 1 a bool one: "SetGameFlag Coins 5" resolves
			// Coins as int, "SetGameFlag DoorOpen 1" resolves DoorOpen as bool. Resolving the name
			// now makes the flag exist before the conversation runs.
			if(intValue > 1)
			{
				GameObject tmpObj = CheckForFlag(flagNameStr, "int").gameObject;

				if (tmpObj == null)
				{
					Debug.LogError ("Gameflag not found: " + flagNameStr);
				}
			}
			else
			{
				GameObject tmpObj = CheckForFlag(flagNameStr, "bool").gameObject;
				
				if (tmpObj == null)
				{
					Debug.LogError ("Gameflag not found: " + flagNameStr);
				}
			}
			return cmd;
		}
		if (functionStr == "SetPersonality") {
			ConversationCommandSetPersonality cmd = gameObject.AddComponent<ConversationCommandSetPersonality>();
			cmd.personality = paramsStr;
			// The line's role alias column picks the character; an undefined alias throws here.
			cmd.character = roleNameByAlias[roleAliasStr];
			return cmd;
		}
		if(functionStr == "Goto")
		{
			ConversationCommandGoto cmd = gameObject.AddComponent<ConversationCommandGoto>();
			cmd.Init(currentState);
			cmd.GotoStateName = paramsStr;
			return cmd;
		}
		if(functionStr == "AddToGameFlag")
		{
			// Expects "AddToGameFlag name amount"; int.Parse also accepts a signed amount such as
			// -2.
			string[]  values = paramsStr.Split(" ".ToCharArray(), 2, StringSplitOptions.None);
			string flagName =values[0];
			string value = values[1];
			ConversationCommandAddToGameFlag cmd = gameObject.AddComponent<ConversationCommandAddToGameFlag>();
			cmd.flag = CheckForFlag(flagName, "int").GetComponent<IntGameFlag>();
			cmd.valueToAdd = int.Parse(value);
			return cmd;
		}
		Debug.LogError ("Unknown dialogue command: " + functionStr);
		return null;
	}

	/// <summary>
	/// Splits the action column into line type, function and parameters, so "! Wait 2.5" gives !,
	/// Wait and 2.5. Labels starting with [ return null because readStatesLine turns them into
	/// states itself. "-&gt; Target" builds a goto to Target directly; any other line type gives no
	/// command.
	/// </summary>
	private ConversationCommand readAction (ConversationState currentState, string actionStr, string roleAliasStr, ref string talkStr)
	{
		if (actionStr.StartsWith ("[")) {
			return null;
		}
		
		string lineType = string.Empty;
		string functionStr = string.Empty;
		string paramsStr = string.Empty;
		
		//Generating non-trivial action string	
		string[] parts = actionStr.Split (" ".ToCharArray (), 3, StringSplitOptions.RemoveEmptyEntries);
		if (parts.Length >= 1)
			lineType = parts [0].Trim ();
		if (parts.Length >= 2)
			functionStr = parts [1].Trim ();
		if (parts.Length >= 3)
			paramsStr = parts [2];
		
		//Check for type of line
		if (lineType == "!!") {
			return readGlobalAction (functionStr, paramsStr, roleAliasStr, ref talkStr);
		}
		
		if (lineType == "!") {
			return readNormalAction (currentState, functionStr, paramsStr, roleAliasStr);
		}

		if (lineType == "->") {
			ConversationCommandGoto cmd = gameObject.AddComponent<ConversationCommandGoto>();
			cmd.Init(currentState);
			cmd.GotoStateName = functionStr;
			return cmd;
		}

		return null;
	}

	/// <summary>
	/// Parses the condition column. Both "? Kind args" and "? Not Kind args" are accepted: with
	/// Not, the kind name moves into the third part and is picked up through action and def.
	/// Returns null when the first word is not ? or the kind is unknown.
	/// </summary>
	private ConversationCondition readCondition (string conditionStr)
	{
		string type = string.Empty;
		string kind = string.Empty;
		string conditions = string.Empty;
		string action = string.Empty;
		string def = string.Empty;
        // TalkedYet conditions copy this value when the conversation is loaded, not when the line
        // plays.
        bool talkedVar = system.talkedYet;
		string[] parts = conditionStr.Split (" ".ToCharArray (), 3, StringSplitOptions.RemoveEmptyEntries);
		if (parts.Length >= 1)
			type = parts [0];
		if (parts.Length >= 2)
			kind = parts [1];
		if (parts.Length >= 3)
			conditions = parts [2];	
		string[] condParts = conditions.Split(" ".ToCharArray(), 2, StringSplitOptions.None);
		if (condParts.Length > 1) {
			action = condParts[0];
			def = condParts[1];		
		}
		
		
		if (type == "?") {

			// "? TalkedYet" matches through kind, "? Not TalkedYet" through conditions, and Not
			// inverts the stored value.
			if ((kind == "TalkedYet") || (conditions == "TalkedYet")) 
            {
				ConversationConditionTalkedYet newCondition = ScriptableObject.CreateInstance (typeof(ConversationConditionTalkedYet)) as ConversationConditionTalkedYet;
				newCondition.isFulFilled = talkedVar;
				if (kind == "Not") {
					newCondition.isFulFilled = !talkedVar;
				}
				
				return newCondition;
			}
			
			// "? GameFlagSet Door" leaves conditions "Door" with a single part, so the flag is
			// looked up from conditions; "? Not GameFlagSet Door" leaves action GameFlagSet and
			// def Door. value is set to true, or false under Not.
			if ((kind == "GameFlagSet") || (action == "GameFlagSet")) {
				ConversationConditionGameFlag newCondition = ScriptableObject.CreateInstance (typeof(ConversationConditionGameFlag)) as ConversationConditionGameFlag;
				GameObject flagObj = null;
				if(condParts.Length > 1) {
					flagObj = CheckForFlag(def, "bool").gameObject;
				}
				
				if(condParts.Length == 1) {
					flagObj = CheckForFlag(conditions, "bool").gameObject;
				}

				if (flagObj != null) {
					newCondition.value = true;
					if (kind == "Not") {
						newCondition.value = false;
					}
					newCondition.gameFlag = flagObj.GetComponent<BoolGameFlag>();
				}
				return newCondition;
			}

			// Trace: "? GameFlagGreater Coins 5" gives conditions "Coins 5" and def "5", whose
			// split has one part, so name and number come from conditions; "? Not GameFlagGreater
			// Coins 5" gives def "Coins 5", which is split directly, and sets negation. The Less
			// and Equals branches below parse the same way.
			if ((kind == "GameFlagGreater") || (action == "GameFlagGreater")) {
				string flagNameStr = string.Empty;
				string value = string.Empty;

				string[] condVals = def.Split(" ".ToCharArray(), 2, StringSplitOptions.None);
				if(condVals.Length > 1)
				{
					flagNameStr = condVals[0];
					value = condVals[1];
				}
				else
				{
					string[] vals = conditions.Split(" ".ToCharArray(), 2, StringSplitOptions.None);
					flagNameStr = vals[0];
					value = vals[1];
				}
				
				ConversationConditionIntGameFlagGreater newCondition = ScriptableObject.CreateInstance (typeof(ConversationConditionIntGameFlagGreater)) as ConversationConditionIntGameFlagGreater;
				GameObject flagObj = CheckForFlag(flagNameStr, "int").gameObject;
            
				newCondition.gameFlag = flagObj.GetComponent<IntGameFlag>();
				newCondition.intValue = int.Parse(value);
				
				if (kind == "Not") {
					newCondition.negation = true;
				}
				return newCondition;
			}
			
			if ((kind == "GameFlagLess") || (action == "GameFlagLess")) {
				string flagNameStr = string.Empty;
				string value = string.Empty;


				string[] condVals = def.Split(" ".ToCharArray(), 2, StringSplitOptions.None);
				if(condVals.Length > 1)
				{
					flagNameStr = condVals[0];
					value = condVals[1];
				}
				else
				{
					string[] vals = conditions.Split(" ".ToCharArray(), 2, StringSplitOptions.None);
					flagNameStr = vals[0];
					value = vals[1];
				}
				
				ConversationConditionIntGameFlagLess newCondition = ScriptableObject.CreateInstance (typeof(ConversationConditionIntGameFlagLess)) as ConversationConditionIntGameFlagLess;
				GameObject flagObj = CheckForFlag(flagNameStr, "int").gameObject;
				
				newCondition.gameFlag = flagObj.GetComponent<IntGameFlag>();
				newCondition.intValue = int.Parse(value);
				
				if (kind == "Not") {
					newCondition.negation = true;
				}
				return newCondition;
			}
			
			if ((kind == "GameFlagEquals") || (action == "GameFlagEquals")) {
				string flagNameStr = string.Empty;
				string value = string.Empty;


				string[] condVals = def.Split(" ".ToCharArray(), 2, StringSplitOptions.None);
				if(condVals.Length > 1)
				{
					flagNameStr = condVals[0];
					value = condVals[1];
				}
				else
				{
					string[] vals = conditions.Split(" ".ToCharArray(), 2, StringSplitOptions.None);
					flagNameStr = vals[0];
					value = vals[1];
				}
				
				ConversationConditionIntGameFlagEquals newCondition = ScriptableObject.CreateInstance (typeof(ConversationConditionIntGameFlagEquals)) as ConversationConditionIntGameFlagEquals;
				GameObject flagObj = CheckForFlag(flagNameStr, "int").gameObject;
				
				newCondition.gameFlag = flagObj.GetComponent<IntGameFlag>();
				newCondition.intValue = int.Parse(value);
				
				if (kind == "Not") {
					newCondition.negation = true;
				}
				return newCondition;
			}
		}
		return null;
	}

	/// <summary>
	/// Turns one parsed line into content of the current state and returns a line that a nested
	/// readState stopped at, or null when the caller should read the next line itself. currentState
	/// is a local copy, so a label switches states only for this call and the readState it starts.
	/// </summary>
	private string readStatesLine (string lineId, string conditionStr, string actionStr, string textID, string roleAliasStr, ref string talkStr, ConversationState currentState, int identLevel, ref int subStateCnt)
	{
		//Generating role string
		string role = null;

		string voiceFileName = null;


		//Check for defined roles
		if (roleAliasStr != string.Empty) {
			if(!roleNameByAlias.ContainsKey(roleAliasStr))
			{
				Debug.LogError("RoleAlias not defined: "+roleAliasStr);
			}
			role = roleNameByAlias [roleAliasStr];
		}

		ConversationCondition condition = readCondition (conditionStr);
		
		if (condition != null) {
			condition.lineId = lineId;
		}
		
		ConversationCommand command = readAction (currentState, actionStr, roleAliasStr, ref talkStr);
		
		if (command != null) {
			command.lineId = lineId;
			command.condition = condition;
		}

		
		
		//Remove Apostrophes (Lines beginning and ending with)
		talkStr = talkStr.Trim ();
		// Outer quotes are removed first, then doubled quotes are unescaped, so "Say ""hi"""
		// becomes Say "hi".
		if (talkStr.StartsWith ("\"") && talkStr.EndsWith ("\"")) {
			talkStr = talkStr.Substring (1, talkStr.Length - 2);		
		}
		
		//Remove escaped Apostrophes
		talkStr = talkStr.Replace ("\"\"", "\"");
		
		// A [Name] label ends the state so far with a goto to Name and opens a new state called
		// Name, into which the rest of the input is read through readState at the same
		// indentation.
		if (actionStr.StartsWith ("[")) {
			string actionName = actionStr.Substring (1, actionStr.IndexOf (']') - 1).Trim ();
			ConversationCommandGoto cmdGoto = gameObject.AddComponent<ConversationCommandGoto> ();
			cmdGoto.Init (currentState);
			cmdGoto.GotoStateName = actionName;
			
			currentState.commands.Add (cmdGoto);

			ConversationState newState = gameObject.AddComponent<ConversationState> ();
			newState.Init (conversation);
			newState.Name = actionName;
			currentState = newState;
		}

		if (textID != string.Empty) {
			voiceFileName = textID;
		}
		
		// Lines with no text only contribute their command, which joins the commands list in file
		// order.
		if (talkStr.Trim () == string.Empty) {
			//No String
			if (command != null) {
				currentState.commands.Add (command);
			}
			if (actionStr.StartsWith ("[")) {
				return readState (currentState, identLevel);
			}
			return null;
		} else {
			// A leading - makes a player option. The line's command and the following lines
			// indented one tab deeper go into a sub-state named after the parent plus a counter,
			// such as Main_1 and Main_2, and the option jumps there. The line that ended that
			// sub-state, less indented or marked --, is handed back to the caller.
			if (talkStr.Trim ().StartsWith ("-")) {
				//"-" infront of line, make an option (that's not run through translation an voice over)
				string optionText = talkStr.Substring (1).Trim ();
				
				ConversationOptionSpeak optionSpeak = ScriptableObject.CreateInstance (typeof(ConversationOptionSpeak)) as ConversationOptionSpeak;
				optionSpeak.lineId = lineId;
				optionSpeak.Name = "Option " + (currentState.options.Count + 1);
				optionSpeak.text = optionText;
				optionSpeak.condition = condition;
				
				ConversationState tempState = gameObject.AddComponent<ConversationState> ();
				tempState.Init (conversation);
				if (command != null) 
					{
						tempState.commands.Add (command);
					}
				subStateCnt++;
				tempState.Name = currentState.Name + "_" + subStateCnt;
				string res = readState (tempState, identLevel + 1);	
				optionSpeak.GotoStateName = tempState.Name;

				currentState.options.Add (optionSpeak);

				return res;	
			} else {
				if(role == null)
				{
					Debug.LogError("Conversation "+ conversation + ": No role assignment defined: " + talkStr + " Line: "+ lineId);
				}
				if (command != null) {
					currentState.commands.Add (command);
				}
				ConversationCommandSpeak cmdSpeak = gameObject.AddComponent<ConversationCommandSpeak> ();
				cmdSpeak.Init (currentState);
				cmdSpeak.lineId = lineId;
				cmdSpeak.condition = condition;
				cmdSpeak.SpeakingRole = role;
				cmdSpeak.roleID = roleAliasStr;
				cmdSpeak.text = talkStr;


				//check if role assignement is given (e.g. Commander1), used to get correct "spoken in" colours
				if(command != null && command.GetType() == typeof(ConversationCommandSetPersonality))
				{
					foreach(ConversationCommandSetPersonality personalityCommand in command.GetComponents<ConversationCommandSetPersonality>())
					{
						if(personalityCommand.lineId == cmdSpeak.lineId)
						{
							cmdSpeak.persCommand = personalityCommand;
						}
					}
				}

                // The voice-over language is chosen once and cached in PlayerPrefs under
                // LanguageVoiceOver. On the first run the command-line flags -de or -en set it, a
                // Steam language then overrides them, and every language except German maps to EN.
                // The file name becomes, for example, VoiceOverEN/ followed by the text ID column.
                if (normalLoader)
                {
                    if (PlayerPrefs.HasKey("LanguageVoiceOver"))
                    {
                        cmdSpeak.soundFileName = "VoiceOver" + PlayerPrefs.GetString("LanguageVoiceOver", "DE") + "/" + voiceFileName;
                    }
                    else
                    {
                        string voiceOverLanguage = "DE";

                        //Get Language Setting from command line arguments
                        string[] args = System.Environment.GetCommandLineArgs();

                        foreach (string str in args)
                        {
                            switch (str)
                            {
                                case "-de": voiceOverLanguage = "DE"; break;
                                case "-en": voiceOverLanguage = "EN"; break;
                                case "-es": voiceOverLanguage = "EN"; break;
                                case "-fr": voiceOverLanguage = "EN"; break;
                            }
                        }

                        //Overwrite language from command line argument with steam language
                        if (Steamworks.SteamInterface != null && Steamworks.SteamInterface.Apps != null)
                        {
                            string gameLanguage = Steamworks.SteamInterface.Apps.GetCurrentGameLanguage();
                            Debug.Log("Using Steam Language for V/O: " + gameLanguage);

                            switch (gameLanguage.ToLower())
                            {
                                case "de":
                                case "deutsch":
                                case "german":
                                    voiceOverLanguage = "DE"; break;
                                case "en":
                                case "english":
                                    voiceOverLanguage = "EN"; break;
                                case "es":
                                case "spanish":
                                case "espagnol":
                                case "español":
                                case "castellano":
                                    voiceOverLanguage = "EN"; break;
                                case "fr":
                                case "french":
                                case "français":
                                case "francais":
                                    voiceOverLanguage = "EN"; break;
                                default:
                                    Debug.LogWarning("Unknown Steam Language " + gameLanguage + ". Using English...");
                                    voiceOverLanguage = "EN"; break;
                            }

                        }

                        PlayerPrefs.SetString("LanguageVoiceOver", voiceOverLanguage);
                        PlayerPrefs.Save();

                        cmdSpeak.soundFileName = "VoiceOver" + voiceOverLanguage + "/" + voiceFileName;
                    }
                }
                // Only the file name is set at parse time; the clip itself is not loaded here.
                cmdSpeak.soundFile = null;

				currentState.commands.Add (cmdSpeak);
			}
		}
		
		// After a label the new state keeps reading the input, and its result is passed up.
		if (actionStr.StartsWith ("[")) {
			return readState (currentState, identLevel);
		}
		return null;
	}

	/// <summary>
	/// Counts leading tab characters only, so spaces don't indent; a string of only tabs returns
	/// its length. It is applied to the talk column, which holds whatever follows the fifth tab, so
	/// a line with seven tabs before Hello has indentation 2.
	/// </summary>
	private int getStringIdentLevel (string line)
	{
		//Identation: Count whitespace at the beginning of a string
		for (int i = 0; i < line.Length; i++) {
			if (line [i] != '\t') {
				return i;
			}	
		}
		return line.Length;
	}

	/// <summary>
	/// Reads lines into currentState until input ends, an action column starting with -- is met, or
	/// a line with text is less indented than currentIdentLevel; the last two cases return that
	/// line for the caller to handle. Lines without text are never checked for indentation.
	/// </summary>
	public string readState (ConversationState currentState, int currentIdentLevel)
	{
		string line = readLine (reader);
		//all substates have unique names, by adding a counter
		int subStateCnt = 0;

		while (line != null) {
			//splitting into subparts
			string lineId = string.Empty;
			string conditionStr = string.Empty;
			string actionStr = string.Empty;
			string textID = string.Empty;
			string roleAliasStr = string.Empty;
			string talkStr = string.Empty;
			
			// Columns are line ID, condition, action, text ID, role alias and talk text. Limiting
			// the split to six parts keeps any later tabs inside the talk text so its indentation
			// can be measured.
			string[] parts = line.Split ("\t".ToCharArray (), 6, StringSplitOptions.None);
			if (parts.Length >= 1)
				lineId = parts [0].Trim ();
			if (parts.Length >= 2)
				conditionStr = parts [1].Trim ();
			if (parts.Length >= 3)
				actionStr = parts [2].Trim ();
			if (parts.Length >= 4)
				textID = parts [3].Trim ();
			if (parts.Length >= 5)
				roleAliasStr = parts [4].Trim ();
			if (parts.Length >= 6)
				talkStr = parts [5];
			
			

				
			if (actionStr.StartsWith ("--"))
				return line;
			
			int ident = getStringIdentLevel (talkStr);
			talkStr = talkStr.Trim ();
			
			if (talkStr != String.Empty) {
				if (ident < currentIdentLevel) {
					return line; //Redirect to higher level
				} else {
					// Deeper lines are only warned about and are still added to this state.
					if (ident > currentIdentLevel) {
						//Invalid identation
						Debug.LogWarning ("Invalid identation Level: '" + talkStr + "'" + ident + ":" + currentIdentLevel);
					}
				}
			}
			// A non-null result is a line some nested read stopped at; it is processed next in
			// this loop instead of reading a new one.
			line = readStatesLine (lineId, conditionStr, actionStr, textID, roleAliasStr, ref talkStr, currentState, currentIdentLevel, ref subStateCnt);
			if (line == null)
				line = readLine (reader);
		}
		return null;
	}

    /// <summary>
    /// The first state reuses an existing ConversationState component; each later block gets a
    /// new one.
    /// </summary>
    public void readStates()
    {
        conversation.States.Clear();

        currentState = gameObject.GetComponent<ConversationState>();

        if (!currentState)
        {
            currentState = gameObject.AddComponent<ConversationState>();
        }
        // A state reused from an earlier load must not keep that load's lines and options.
        currentState.commands.Clear();
        currentState.options.Clear();

        string line;
        // Counts top-level blocks for the default names Unnamed1, Unnamed2 and so on.
        int state = 0;

        do
        {
            state++;
            if (state > 1)
            {
                currentState = gameObject.AddComponent<ConversationState>();
            }
            currentState.Init(conversation);
            currentState.Name = "Unnamed" + state;
            // Each call stops at a -- line, which is then discarded, or at end of input; a -- as
            // the very last line still produces one more, empty state.
            line = readState(currentState, 0);
        } while (line != null);

        if (conversation.States.Count > 0)
        {
            // States are listed in Init order, so the first block's state starts the conversation.
            conversation.StartState = conversation.States[0].Name;
        }
    }
}
