using InControl;
using UnityEngine;

namespace ZalnoFen {
	/// <summary>
	/// The game's input actions and their keys.
	/// </summary>
	public class InputBridgeActions {
		/// <summary>
		/// Advance, confirm, speed up: Return, keypad Enter or Space.
		/// </summary>
		public readonly PlayerAction Submit = new PlayerAction(KeyCode.Return, KeyCode.KeypadEnter, KeyCode.Space);

		/// <summary>
		/// Back out: Escape or Backspace.
		/// </summary>
		public readonly PlayerAction Cancel = new PlayerAction(KeyCode.Escape, KeyCode.Backspace);

		/// <summary>
		/// The command (menu) button: Tab.
		/// </summary>
		public readonly PlayerAction Command = new PlayerAction(KeyCode.Tab);
	}
}
