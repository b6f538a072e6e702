using UnityEngine;

namespace ZalnoFen {
	/// <summary>
	/// The game's input actions and their keys.
	/// </summary>
	public class InputBridgeActions {
		/// <summary>
		/// Advance, confirm, speed up: Return, keypad Enter or Space.
		/// </summary>
		public readonly InputBridgeAction Submit = new InputBridgeAction(KeyCode.Return, KeyCode.KeypadEnter, KeyCode.Space);

		/// <summary>
		/// Back out: Escape or Backspace.
		/// </summary>
		public readonly InputBridgeAction Cancel = new InputBridgeAction(KeyCode.Escape, KeyCode.Backspace);

		/// <summary>
		/// The command (menu) button: Tab.
		/// </summary>
		public readonly InputBridgeAction Command = new InputBridgeAction(KeyCode.Tab);
	}
}
