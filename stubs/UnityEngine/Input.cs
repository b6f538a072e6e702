// Stand-in for UnityEngine.Input and KeyCode (the Unity engine is not available here): keys are fed by the player or a test.
using System.Collections.Generic;

namespace UnityEngine {
	/// <summary>
	/// Only key state is modeled: there is no GetAxis, GetButton or mouse position, and keys change
	/// only through the queue below, never from a device.
	/// </summary>
	public static class Input {
		static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
		static readonly List<KeyValuePair<KeyCode, int>> pending = new List<KeyValuePair<KeyCode, int>>();
		static readonly List<KeyCode> releaseNext = new List<KeyCode>();
		const int Press = 0, Hold = 1, Release = 2;

		// Down on the next frame, up on the frame after it.
		public static void PressKey(KeyCode key) { pending.Add(new KeyValuePair<KeyCode, int>(key, Press)); }
		// Down on the next frame, held until ReleaseKey.
		public static void HoldKey(KeyCode key) { pending.Add(new KeyValuePair<KeyCode, int>(key, Hold)); }
		// Up on the next frame.
		public static void ReleaseKey(KeyCode key) { pending.Add(new KeyValuePair<KeyCode, int>(key, Release)); }

		public static bool GetKey(KeyCode key) { return held.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return up.Contains(key); }
		public static bool anyKeyDown { get { return down.Count > 0; } }

		/// <summary>
		/// Runs once at the start of each frame, so queued presses, holds and releases all take
		/// effect there together and never mid-frame.
		/// </summary>
		internal static void Advance() {
			down.Clear();
			up.Clear();
			foreach (var k in releaseNext)
				if (held.Remove(k))
					up.Add(k);
			releaseNext.Clear();
			foreach (var p in pending) {
				if (p.Value == Release) {
					if (held.Remove(p.Key))
						up.Add(p.Key);
					continue;
				}
				if (held.Add(p.Key))
					down.Add(p.Key);
				if (p.Value == Press)
					releaseNext.Add(p.Key);
			}
			pending.Clear();
		}

		internal static void ResetInput() {
			held.Clear();
			down.Clear();
			up.Clear();
			pending.Clear();
			releaseNext.Clear();
		}
	}

	public enum KeyCode {
		None = 0, Backspace = 8, Tab = 9, Clear = 12, Return = 13, Pause = 19, Escape = 27, Space = 32,
		Exclaim = 33, DoubleQuote = 34, Hash = 35, Dollar = 36, Ampersand = 38, Quote = 39, LeftParen = 40, RightParen = 41,
		Asterisk = 42, Plus = 43, Comma = 44, Minus = 45, Period = 46, Slash = 47,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		Colon = 58, Semicolon = 59, Less = 60, Equals = 61, Greater = 62, Question = 63, At = 64,
		LeftBracket = 91, Backslash = 92, RightBracket = 93, Caret = 94, Underscore = 95, BackQuote = 96,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		Delete = 127,
		Keypad0 = 256, Keypad1, Keypad2, Keypad3, Keypad4, Keypad5, Keypad6, Keypad7, Keypad8, Keypad9,
		KeypadPeriod = 266, KeypadDivide = 267, KeypadMultiply = 268, KeypadMinus = 269, KeypadPlus = 270, KeypadEnter = 271, KeypadEquals = 272,
		UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276, Insert = 277, Home = 278, End = 279, PageUp = 280, PageDown = 281,
		F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12, F13, F14, F15,
		Numlock = 300, CapsLock = 301, ScrollLock = 302, RightShift = 303, LeftShift = 304, RightControl = 305, LeftControl = 306,
		RightAlt = 307, LeftAlt = 308, RightCommand = 309, LeftCommand = 310,
		Mouse0 = 323, Mouse1, Mouse2, Mouse3, Mouse4, Mouse5, Mouse6
	}
}
