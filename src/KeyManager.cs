/*
 * Maps named actions to one or two key codes and answers whether an action went down, was released
 * or is held this frame. The static KeyDown, KeyUp and Key forward to the last enabled instance
 * and return false when there is none. Names resolve through GetCode and GetCode2, which prefer a
 * language-specific entry. Every key test goes through InputDuplicateKeys, so the left and right
 * versions of a modifier count as one key. A second code turns an action into a combination, and
 * the optional time argument uses currentTimes to measure how long a key has been down.
 */
using UnityEngine;
using System.Collections.Generic;

public class KeyManager : RTBase 
{
	public static KeyManager instance;
	[HideInInspector]
	public List<string> key = new List<string>();
	[HideInInspector]
	public List<KeyCode> keyCode = new List<KeyCode>();
	[HideInInspector]
	public List<KeyCode> keyCode2 = new List<KeyCode>();
	public bool allowLanguageSpecificKeyCodes = true;
	/// <summary>
	/// Seconds counted per key-code name since that key went down. It is recreated empty on each
	/// enable, which drops running timers. All actions and both timed methods that use the same
	/// code share one timer.
	/// </summary>
	Dictionary<string, float> currentTimes;

	void Awake()
	{
		instance = this;
	}

	void OnEnable()
	{
		instance = this;
		currentTimes = new Dictionary<string, float>();
	}

	public static bool KeyDown(string key)
	{
		return instance ? instance.KeyPressedDown(key) : false;
	}

	public static bool KeyUp(string key, float time = 0)
	{
		return instance ? instance.KeyPressedUp(key, time) : false;
	}

	public static bool Key(string key, float time = 0)
	{
		return instance ? instance.KeyPressed(key, time) : false;
	}

	public KeyCode GetCode(string keyName)
	{
		// With currentLanguage "German", the name "Jump" first matches an entry "Jump_German" and
		// only then "Jump". A name with no entry gives KeyCode.None.
		if(allowLanguageSpecificKeyCodes && Localization.instance)
		{
			var specialLanguage = keyName + "_" + Localization.instance.currentLanguage;
			for (int i=0; i<key.Count; i++)
			{
				if(specialLanguage == key[i] )
					return keyCode[i];
			}
		}
		for (int i=0; i<key.Count; i++)
		{
			if(keyName == key[i] )
				return keyCode[i];
		}
		return KeyCode.None;
	}

	/// <summary>
	/// Same lookup as GetCode, but returns the second code at the matched index.
	/// </summary>
	public KeyCode GetCode2(string keyName)
	{
		if(allowLanguageSpecificKeyCodes && Localization.instance)
		{
			var specialLanguage = keyName + "_" + Localization.instance.currentLanguage;
			for (int i=0; i<key.Count; i++)
			{
				if(specialLanguage == key[i] )
					return keyCode2[i];
			}
		}
		for (int i=0; i<key.Count; i++)
		{
			if(keyName == key[i] )
				return keyCode2[i];
		}
		return KeyCode.None;
	}

	#region Helper Classes
	/// <summary>
	/// mode 0 asks whether the key went down this frame, 1 whether it was released, 2 whether it is
	/// held. An Alt, Apple or Control code matches either side of that modifier. For any other key,
	/// onlyOneKey makes the answer false while any of those modifiers is held, so a single-key
	/// action does not fire during a combination.
	/// </summary>
	bool InputDuplicateKeys(int mode = 0, KeyCode code = KeyCode.None, bool onlyOneKey = false)
	{
		if(code == KeyCode.LeftAlt || code == KeyCode.RightAlt)
		{
			switch(mode)
			{
			case 0:
				return Input.GetKeyDown(KeyCode.LeftAlt) || Input.GetKeyDown(KeyCode.RightAlt);
			case 1:
				return Input.GetKeyUp(KeyCode.LeftAlt) || Input.GetKeyUp(KeyCode.RightAlt);
			case 2:
				return Input.GetKey(KeyCode.LeftAlt) || Input.GetKey(KeyCode.RightAlt);
			}
		}
		if(code == KeyCode.LeftApple || code == KeyCode.RightApple)
		{
			switch(mode)
			{
			case 0:
				return Input.GetKeyDown(KeyCode.LeftApple) || Input.GetKeyDown(KeyCode.RightApple);
			case 1:
				return Input.GetKeyUp(KeyCode.LeftApple) || Input.GetKeyUp(KeyCode.RightApple);
			case 2:
				return Input.GetKey(KeyCode.LeftApple) || Input.GetKey(KeyCode.RightApple);
			}
		}
		if(code == KeyCode.LeftControl || code == KeyCode.RightControl)
		{
			switch(mode)
			{
			case 0:
				return Input.GetKeyDown(KeyCode.LeftControl) || Input.GetKeyDown(KeyCode.RightControl);
			case 1:
				return Input.GetKeyUp(KeyCode.LeftControl) || Input.GetKeyUp(KeyCode.RightControl);
			case 2:
				return Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl);
			}
		}

		if(!onlyOneKey || (!Input.GetKey(KeyCode.LeftControl) && !Input.GetKey(KeyCode.RightControl) && !Input.GetKey(KeyCode.LeftApple) && !Input.GetKey(KeyCode.RightApple) && !Input.GetKey(KeyCode.LeftAlt) && !Input.GetKey(KeyCode.RightAlt)))
		{
			switch(mode)
			{
			case 0:
				return Input.GetKeyDown(code);
			case 1:
				return Input.GetKeyUp(code);
			case 2:
				return Input.GetKey(code);
			}
		}
		return false;
	}
	#endregion


	public bool KeyPressedDown(string key)
	{
		var keyPressedDown = false;
		var code = GetCode(key);
		var code2 = GetCode2(key);

		// With no second code, the action is one key that must go down while no modifier is held.
		if(code2 == KeyCode.None)
		{
			if(code != KeyCode.None)
			{
				keyPressedDown = InputDuplicateKeys(0, code, true);
			}
		}
		else
		{
			if(code != KeyCode.None)
			{
				// With two codes, one must go down this frame while the other is already held, so
				// the pair fires in either press order. A second code without a first gives false.
				keyPressedDown = (InputDuplicateKeys(0, code) && InputDuplicateKeys(2, code2)) || (InputDuplicateKeys(0, code2) && InputDuplicateKeys(2, code));
			}
		}
		return keyPressedDown;
	}

	public bool KeyPressedUp(string key, float time = 0)
	{
		var keyPressedUp = false;
		var code = GetCode(key);
		var code2 = GetCode2(key);
		if(code2 == KeyCode.None)
		{
			if(code != KeyCode.None)
			{
				// With a time, a release counts only while the timer is still at or below time;
				// the timer restarts when the key goes down and grows on each call. For example,
				// with time 0.3 and a call every frame, a release 0.2 s after the press returns
				// true and one after 0.5 s returns false.
				if(time != 0)
				{
					if(InputDuplicateKeys(0, code, true))
					{
						if(currentTimes.ContainsKey(code.ToString())) 
							currentTimes[code.ToString()] = 0;
						else
							currentTimes.Add(code.ToString(), 0);
					}
					if(currentTimes.ContainsKey(code.ToString()))
					{
						if ( currentTimes[code.ToString()] <= time )
						{
							currentTimes[code.ToString()] += Time.deltaTime;
							keyPressedUp = InputDuplicateKeys(1, code, true);
						}
					}
					else
					{
						currentTimes.Add(code.ToString(), 0);
					}
				}
				else
				{
					keyPressedUp = InputDuplicateKeys(1, code, true);
				}
			}
		}
		else
		{
			if(code != KeyCode.None)
				keyPressedUp = (InputDuplicateKeys(2, code) && InputDuplicateKeys(1, code2)) || (InputDuplicateKeys(2, code2) && InputDuplicateKeys(1, code));
		}
		return keyPressedUp;
	}

	public bool KeyPressed(string key, float time = 0)
	{
		var keyPressed = false;
		var code = GetCode(key);
		var code2 = GetCode2(key);

		if(code2 == KeyCode.None)
		{
			if(code != KeyCode.None)
			{
				// With a time, the action reports held only after the key has stayed down past
				// time; until then the timer grows and false is returned. With time 1, a key held
				// 1.2 s reports true from the frame the timer passes 1.
				if(time == 0)
				{
					keyPressed = InputDuplicateKeys(2, code, true);
				}
				else
				{
					if(InputDuplicateKeys(0, code, true))
					{
						if(currentTimes.ContainsKey(code.ToString())) currentTimes[code.ToString()] = 0;
						else currentTimes.Add(code.ToString(), 0);
					}
					else if(currentTimes.ContainsKey(code.ToString()))
					{
						if ( currentTimes[code.ToString()] <= time )
						{
							currentTimes[code.ToString()] += Time.deltaTime;
						}
						else
						{
							keyPressed = InputDuplicateKeys(2, code, true);
						}
					}
					else
					{
						currentTimes.Add(code.ToString(), 0);
					}
				}
			}
		}
		else
		{
			if(code != KeyCode.None)
			{
				// Both codes must be held. With a time, the second code's timer starts when that
				// key goes down while the first key is held, and the action reports only after
				// that delay.
				if(time == 0)
				{
					if(InputDuplicateKeys(2, code))
					{
						keyPressed = InputDuplicateKeys(2, code2);
					}
				}
				else if(InputDuplicateKeys(2, code))
				{
					if(InputDuplicateKeys(0, code2))
					{
						if(currentTimes.ContainsKey(code2.ToString())) currentTimes[code2.ToString()] = 0;
						else currentTimes.Add(code2.ToString(), 0);
					}
					else if(currentTimes.ContainsKey(code2.ToString()))
					{
						if( currentTimes[code2.ToString()] <= time )
						{
							currentTimes[code2.ToString()] += Time.deltaTime;
						}
						else
						{
							keyPressed = InputDuplicateKeys(2, code2);
						}
					}
					else
					{
						currentTimes.Add(code2.ToString(), 0);
					}
				}
			}
		}
		return keyPressed;
	}
}
