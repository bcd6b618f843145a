// Stand-in for the Unity engine (UnityEngine): Input (keys, buttons, axes, mouse; driven by stand-in-only calls) and KeyCode.
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>Keyboard, mouse and joystick-button codes (Unity's values).</summary>
	public enum KeyCode
	{
		None = 0,
		Backspace = 8,
		Tab = 9,
		Clear = 12,
		Return = 13,
		Pause = 19,
		Escape = 27,
		Space = 32,
		Exclaim = 33,
		DoubleQuote = 34,
		Hash = 35,
		Dollar = 36,
		Ampersand = 38,
		Quote = 39,
		LeftParen = 40,
		RightParen = 41,
		Asterisk = 42,
		Plus = 43,
		Comma = 44,
		Minus = 45,
		Period = 46,
		Slash = 47,
		Alpha0 = 48,
		Alpha1 = 49,
		Alpha2 = 50,
		Alpha3 = 51,
		Alpha4 = 52,
		Alpha5 = 53,
		Alpha6 = 54,
		Alpha7 = 55,
		Alpha8 = 56,
		Alpha9 = 57,
		Colon = 58,
		Semicolon = 59,
		Less = 60,
		Equals = 61,
		Greater = 62,
		Question = 63,
		At = 64,
		LeftBracket = 91,
		Backslash = 92,
		RightBracket = 93,
		Caret = 94,
		Underscore = 95,
		BackQuote = 96,
		A = 97,
		B = 98,
		C = 99,
		D = 100,
		E = 101,
		F = 102,
		G = 103,
		H = 104,
		I = 105,
		J = 106,
		K = 107,
		L = 108,
		M = 109,
		N = 110,
		O = 111,
		P = 112,
		Q = 113,
		R = 114,
		S = 115,
		T = 116,
		U = 117,
		V = 118,
		W = 119,
		X = 120,
		Y = 121,
		Z = 122,
		Delete = 127,
		Keypad0 = 256,
		Keypad1 = 257,
		Keypad2 = 258,
		Keypad3 = 259,
		Keypad4 = 260,
		Keypad5 = 261,
		Keypad6 = 262,
		Keypad7 = 263,
		Keypad8 = 264,
		Keypad9 = 265,
		KeypadPeriod = 266,
		KeypadDivide = 267,
		KeypadMultiply = 268,
		KeypadMinus = 269,
		KeypadPlus = 270,
		KeypadEnter = 271,
		KeypadEquals = 272,
		UpArrow = 273,
		DownArrow = 274,
		RightArrow = 275,
		LeftArrow = 276,
		Insert = 277,
		Home = 278,
		End = 279,
		PageUp = 280,
		PageDown = 281,
		F1 = 282,
		F2 = 283,
		F3 = 284,
		F4 = 285,
		F5 = 286,
		F6 = 287,
		F7 = 288,
		F8 = 289,
		F9 = 290,
		F10 = 291,
		F11 = 292,
		F12 = 293,
		F13 = 294,
		F14 = 295,
		F15 = 296,
		Numlock = 300,
		CapsLock = 301,
		ScrollLock = 302,
		RightShift = 303,
		LeftShift = 304,
		RightControl = 305,
		LeftControl = 306,
		RightAlt = 307,
		LeftAlt = 308,
		RightApple = 309,
		RightCommand = 309,
		LeftApple = 310,
		LeftCommand = 310,
		LeftWindows = 311,
		RightWindows = 312,
		AltGr = 313,
		Help = 315,
		Print = 316,
		SysReq = 317,
		Break = 318,
		Menu = 319,
		Mouse0 = 323,
		Mouse1 = 324,
		Mouse2 = 325,
		Mouse3 = 326,
		Mouse4 = 327,
		Mouse5 = 328,
		Mouse6 = 329,
		JoystickButton0 = 330,
		JoystickButton1 = 331,
		JoystickButton2 = 332,
		JoystickButton3 = 333,
		JoystickButton4 = 334,
		JoystickButton5 = 335,
		JoystickButton6 = 336,
		JoystickButton7 = 337,
		JoystickButton8 = 338,
		JoystickButton9 = 339,
		JoystickButton10 = 340,
		JoystickButton11 = 341,
		JoystickButton12 = 342,
		JoystickButton13 = 343,
		JoystickButton14 = 344,
		JoystickButton15 = 345,
		JoystickButton16 = 346,
		JoystickButton17 = 347,
		JoystickButton18 = 348,
		JoystickButton19 = 349
	}

	/// <summary>
	/// Input as the start or a test gives it: the stand-in-only calls (PressKey, SetAxis, ...) take
	/// effect from the next frame; GetKeyDown/GetKeyUp (and the button and mouse ones) are true
	/// only during the frame after the change.
	/// </summary>
	public sealed class Input
	{
		/// <summary>Held switches of one kind: as asked, as in this frame, as in the frame before.</summary>
		class Switches<T>
		{
			readonly HashSet<T> wanted = new HashSet<T>();
			HashSet<T> now = new HashSet<T>();
			HashSet<T> before = new HashSet<T>();

			public void Set(T item, bool down)
			{
				if (down)
					wanted.Add(item);
				else
					wanted.Remove(item);
			}

			public void Latch()
			{
				before = now;
				now = new HashSet<T>(wanted);
			}

			public void Clear()
			{
				wanted.Clear();
				now.Clear();
				before.Clear();
			}

			public bool Held(T item)
			{
				return now.Contains(item);
			}

			public bool Down(T item)
			{
				return now.Contains(item) && !before.Contains(item);
			}

			public bool Up(T item)
			{
				return before.Contains(item) && !now.Contains(item);
			}

			public bool AnyHeld
			{
				get { return now.Count > 0; }
			}

			public bool AnyDown
			{
				get
				{
					foreach (var item in now)
					{
						if (!before.Contains(item))
							return true;
					}
					return false;
				}
			}
		}

		static readonly Switches<KeyCode> s_Keys = new Switches<KeyCode>();
		static readonly Switches<string> s_Buttons = new Switches<string>();
		static readonly Switches<int> s_MouseButtons = new Switches<int>();
		static readonly Dictionary<string, float> s_AxesWanted = new Dictionary<string, float>();
		static Dictionary<string, float> s_Axes = new Dictionary<string, float>();
		static readonly List<string> s_Joysticks = new List<string>();
		static Vector3 s_MouseWanted;
		static Vector3 s_Mouse;

		/// <summary>Settable here, for tests (Unity's is read-only).</summary>
		public static DeviceOrientation deviceOrientation { get; set; }

		public static float GetAxis(string axisName)
		{
			float value;
			return s_Axes.TryGetValue(axisName, out value) ? value : 0f;
		}

		public static bool GetButton(string buttonName)
		{
			return s_Buttons.Held(buttonName);
		}

		public static bool GetButtonDown(string buttonName)
		{
			return s_Buttons.Down(buttonName);
		}

		public static bool GetButtonUp(string buttonName)
		{
			return s_Buttons.Up(buttonName);
		}

		public static bool GetKey(KeyCode key)
		{
			return s_Keys.Held(key);
		}

		public static bool GetKeyDown(KeyCode key)
		{
			return s_Keys.Down(key);
		}

		public static bool GetKeyUp(KeyCode key)
		{
			return s_Keys.Up(key);
		}

		public static bool GetMouseButton(int button)
		{
			return s_MouseButtons.Held(button);
		}

		public static bool GetMouseButtonDown(int button)
		{
			return s_MouseButtons.Down(button);
		}

		public static bool GetMouseButtonUp(int button)
		{
			return s_MouseButtons.Up(button);
		}

		/// <summary>In pixels, from the bottom left of the screen.</summary>
		public static Vector3 mousePosition
		{
			get { return s_Mouse; }
		}

		public static bool anyKey
		{
			get { return s_Keys.AnyHeld || s_Buttons.AnyHeld || s_MouseButtons.AnyHeld; }
		}

		public static bool anyKeyDown
		{
			get { return s_Keys.AnyDown || s_Buttons.AnyDown || s_MouseButtons.AnyDown; }
		}

		/// <summary>The joysticks connected by ConnectJoystick; none at first.</summary>
		public static string[] GetJoystickNames()
		{
			return s_Joysticks.ToArray();
		}

		/// <summary>Stand-in only: a joystick of that name is connected from now on.</summary>
		public static void ConnectJoystick(string joystickName)
		{
			s_Joysticks.Add(joystickName);
		}

		/// <summary>Stand-in only: the key is held from the next frame on.</summary>
		public static void PressKey(KeyCode key)
		{
			s_Keys.Set(key, true);
		}

		/// <summary>Stand-in only: the key is released from the next frame on.</summary>
		public static void ReleaseKey(KeyCode key)
		{
			s_Keys.Set(key, false);
		}

		/// <summary>Stand-in only: the virtual button (e.g. "Jump") is held from the next frame on.</summary>
		public static void PressButton(string buttonName)
		{
			s_Buttons.Set(buttonName, true);
		}

		/// <summary>Stand-in only.</summary>
		public static void ReleaseButton(string buttonName)
		{
			s_Buttons.Set(buttonName, false);
		}

		/// <summary>Stand-in only: 0 left, 1 right, 2 middle.</summary>
		public static void PressMouseButton(int button)
		{
			s_MouseButtons.Set(button, true);
		}

		/// <summary>Stand-in only.</summary>
		public static void ReleaseMouseButton(int button)
		{
			s_MouseButtons.Set(button, false);
		}

		/// <summary>Stand-in only: GetAxis(axisName) returns the value from the next frame on.</summary>
		public static void SetAxis(string axisName, float value)
		{
			s_AxesWanted[axisName] = value;
		}

		/// <summary>Stand-in only: mousePosition from the next frame on.</summary>
		public static void SetMousePosition(Vector3 position)
		{
			s_MouseWanted = position;
		}

		internal static void Latch()
		{
			s_Keys.Latch();
			s_Buttons.Latch();
			s_MouseButtons.Latch();
			s_Axes = new Dictionary<string, float>(s_AxesWanted);
			s_Mouse = s_MouseWanted;
		}

		internal static void ResetState()
		{
			s_Keys.Clear();
			s_Buttons.Clear();
			s_MouseButtons.Clear();
			s_AxesWanted.Clear();
			s_Axes.Clear();
			s_Joysticks.Clear();
			s_MouseWanted = Vector3.zero;
			s_Mouse = Vector3.zero;
			deviceOrientation = DeviceOrientation.Unknown;
		}
	}
}
