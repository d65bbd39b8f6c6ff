// Stand-in for UnityEngine.Input: keys, buttons, axes, mouse and touches set by the host or a test; "Down"/"Up" hold for one frame.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Clear = 12, Return = 13, Pause = 19, Escape = 27, Space = 32, Exclaim = 33, DoubleQuote = 34, Hash = 35, Dollar = 36,
		Ampersand = 38, Quote = 39, LeftParen = 40, RightParen = 41, Asterisk = 42, Plus = 43, Comma = 44, Minus = 45, Period = 46, Slash = 47,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		Colon = 58, Semicolon = 59, Less = 60, Equals = 61, Greater = 62, Question = 63, At = 64, LeftBracket = 91, Backslash = 92, RightBracket = 93,
		Caret = 94, Underscore = 95, BackQuote = 96,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		Delete = 127, Keypad0 = 256, Keypad1, Keypad2, Keypad3, Keypad4, Keypad5, Keypad6, Keypad7, Keypad8, Keypad9,
		KeypadPeriod = 266, KeypadDivide, KeypadMultiply, KeypadMinus, KeypadPlus, KeypadEnter, KeypadEquals,
		UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276, Insert = 277, Home = 278, End = 279, PageUp = 280, PageDown = 281,
		F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12, F13, F14, F15,
		Numlock = 300, CapsLock = 301, ScrollLock = 302, RightShift = 303, LeftShift = 304, RightControl = 305, LeftControl = 306,
		RightAlt = 307, LeftAlt = 308, RightCommand = 309, RightApple = 309, LeftCommand = 310, LeftApple = 310, LeftWindows = 311, RightWindows = 312,
		Mouse0 = 323, Mouse1, Mouse2, Mouse3, Mouse4, Mouse5, Mouse6,
		JoystickButton0 = 330, JoystickButton1, JoystickButton2, JoystickButton3, JoystickButton4, JoystickButton5, JoystickButton6, JoystickButton7,
		JoystickButton8, JoystickButton9, JoystickButton10, JoystickButton11, JoystickButton12, JoystickButton13, JoystickButton14, JoystickButton15
	}

	public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }

	public struct Touch
	{
		public int fingerId;
		public Vector2 position;
		public Vector2 rawPosition;
		public Vector2 deltaPosition;
		public float deltaTime;
		public int tapCount;
		public TouchPhase phase;
	}

	public static class Input
	{
		static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>(), lastKeys = new HashSet<KeyCode>(), keysDown = new HashSet<KeyCode>(), keysUp = new HashSet<KeyCode>();
		static readonly Dictionary<string, bool> buttons = new Dictionary<string, bool>(), lastButtons = new Dictionary<string, bool>();
		static readonly HashSet<string> buttonsDown = new HashSet<string>(), buttonsUp = new HashSet<string>();
		static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
		static Touch[] m_Touches = new Touch[0];
		public static Vector3 mousePosition;
		public static Vector2 mouseScrollDelta;
		public static Vector3 acceleration;
		public static string inputString = "";
		public static bool multiTouchEnabled = true;
		public static bool simulateMouseWithTouches = true;
		public static bool touchSupported;
		public static bool mousePresent = true;

		// Stand-in setters.
		public static void SetKey(KeyCode key, bool down) { if (down) keys.Add(key); else keys.Remove(key); }
		public static void SetKey(string name, bool down) { SetKey(ToKeyCode(name), down); }
		public static void SetButton(string name, bool down) { buttons[name] = down; }
		public static void SetAxis(string name, float value) { axes[name] = value; }
		public static void SetMousePosition(Vector3 position) { mousePosition = position; }
		public static void SetMouseButton(int button, bool down) { SetKey(KeyCode.Mouse0 + button, down); }
		public static void SetTouches(params Touch[] touches) { m_Touches = touches ?? new Touch[0]; }

		internal static void ResetAll()
		{
			keys.Clear(); lastKeys.Clear(); keysDown.Clear(); keysUp.Clear();
			buttons.Clear(); lastButtons.Clear(); buttonsDown.Clear(); buttonsUp.Clear(); axes.Clear();
			m_Touches = new Touch[0];
			mousePosition = Vector3.zero;
		}

		internal static void NextFrame()
		{
			keysDown.Clear(); keysUp.Clear();
			foreach (KeyCode k in keys) if (!lastKeys.Contains(k)) keysDown.Add(k);
			foreach (KeyCode k in lastKeys) if (!keys.Contains(k)) keysUp.Add(k);
			lastKeys.Clear(); lastKeys.UnionWith(keys);
			buttonsDown.Clear(); buttonsUp.Clear();
			HashSet<string> names = new HashSet<string>(buttons.Keys);
			names.UnionWith(lastButtons.Keys);
			names.UnionWith(new[] { "Fire1", "Fire2", "Fire3", "Jump", "Submit", "Cancel" });
			foreach (string n in names)
			{
				bool now = GetButton(n), was;
				lastButtons.TryGetValue(n, out was);
				if (now && !was) buttonsDown.Add(n);
				if (!now && was) buttonsUp.Add(n);
				lastButtons[n] = now;
			}
		}

		public static KeyCode ToKeyCode(string name)
		{
			string n = name.Trim();
			KeyCode k;
			if (n.Length == 1)
			{
				char c = char.ToLowerInvariant(n[0]);
				if (c >= 'a' && c <= 'z') return KeyCode.A + (c - 'a');
				if (c >= '0' && c <= '9') return KeyCode.Alpha0 + (c - '0');
				return (KeyCode)c;
			}
			switch (n.ToLowerInvariant())
			{
				case "up": return KeyCode.UpArrow;
				case "down": return KeyCode.DownArrow;
				case "left": return KeyCode.LeftArrow;
				case "right": return KeyCode.RightArrow;
				case "enter": return KeyCode.KeypadEnter;
				case "left shift": return KeyCode.LeftShift;
				case "right shift": return KeyCode.RightShift;
				case "left ctrl": return KeyCode.LeftControl;
				case "right ctrl": return KeyCode.RightControl;
				case "left alt": return KeyCode.LeftAlt;
				case "right alt": return KeyCode.RightAlt;
			}
			if (Enum.TryParse(n.Replace(" ", ""), true, out k)) return k;
			throw new ArgumentException("Input Key named: " + name + " is unknown");
		}

		public static bool GetKey(KeyCode key) { return keys.Contains(key); }
		public static bool GetKey(string name) { return GetKey(ToKeyCode(name)); }
		public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }
		public static bool GetKeyDown(string name) { return GetKeyDown(ToKeyCode(name)); }
		public static bool GetKeyUp(KeyCode key) { return keysUp.Contains(key); }
		public static bool GetKeyUp(string name) { return GetKeyUp(ToKeyCode(name)); }
		public static bool anyKey { get { return keys.Count > 0; } }
		public static bool anyKeyDown { get { return keysDown.Count > 0; } }

		public static bool GetMouseButton(int button) { return GetKey(KeyCode.Mouse0 + button); }
		public static bool GetMouseButtonDown(int button) { return GetKeyDown(KeyCode.Mouse0 + button); }
		public static bool GetMouseButtonUp(int button) { return GetKeyUp(KeyCode.Mouse0 + button); }

		/// <summary>
		/// This stub returns false for an unknown button name. Unity throws an ArgumentException
		/// when a button is not set up in its input manager.
		/// </summary>
		public static bool GetButton(string name)
		{
			bool b;
			if (buttons.TryGetValue(name, out b) && b) return true;
			switch (name)
			{
				case "Fire1": return GetKey(KeyCode.LeftControl) || GetKey(KeyCode.Mouse0);
				case "Fire2": return GetKey(KeyCode.LeftAlt) || GetKey(KeyCode.Mouse1);
				case "Fire3": return GetKey(KeyCode.LeftShift) || GetKey(KeyCode.Mouse2);
				case "Jump": return GetKey(KeyCode.Space);
				case "Submit": return GetKey(KeyCode.Return) || GetKey(KeyCode.KeypadEnter);
				case "Cancel": return GetKey(KeyCode.Escape);
			}
			return false;
		}

		public static bool GetButtonDown(string name) { return buttonsDown.Contains(name); }
		public static bool GetButtonUp(string name) { return buttonsUp.Contains(name); }

		/// <summary>
		/// Values come back at once with no sensitivity or gravity smoothing, so Horizontal jumps
		/// straight from 0 to 1 and GetAxisRaw always equals GetAxis. An unknown axis gives 0 here,
		/// where Unity throws an ArgumentException.
		/// </summary>
		public static float GetAxis(string name)
		{
			float v;
			if (axes.TryGetValue(name, out v) && v != 0f) return v;
			switch (name)
			{
				case "Horizontal": return (GetKey(KeyCode.RightArrow) || GetKey(KeyCode.D) ? 1f : 0f) - (GetKey(KeyCode.LeftArrow) || GetKey(KeyCode.A) ? 1f : 0f);
				case "Vertical": return (GetKey(KeyCode.UpArrow) || GetKey(KeyCode.W) ? 1f : 0f) - (GetKey(KeyCode.DownArrow) || GetKey(KeyCode.S) ? 1f : 0f);
			}
			return 0f;
		}

		public static float GetAxisRaw(string name) { return GetAxis(name); }

		/// <summary>
		/// This stub clears only the values set through SetAxis. Unity's ResetInputAxes also sets
		/// all axes and buttons to 0 for one frame.
		/// </summary>
		public static void ResetInputAxes() { axes.Clear(); }

		public static int touchCount { get { return m_Touches.Length; } }
		public static Touch[] touches { get { return (Touch[])m_Touches.Clone(); } }
		public static Touch GetTouch(int index) { return m_Touches[index]; }
		/// <summary>
		/// Always empty in this stub, whereas Unity lists the connected joysticks.
		/// </summary>
		public static string[] GetJoystickNames() { return new string[0]; }
	}
}
