using UnityEngine;

namespace ZalnoFen {
	/// <summary>
	/// One input action bound to keys. It is read straight from Input each time, so it is always
	/// current for the frame.
	/// </summary>
	public class InputBridgeAction {
		private readonly KeyCode[] keys;

		public InputBridgeAction(params KeyCode[] keys) {
			this.keys = keys;
		}

		/// <summary>
		/// A bound key went down this frame.
		/// </summary>
		public bool WasPressed {
			get {
				foreach (KeyCode key in keys) {
					if (Input.GetKeyDown(key)) {
						return true;
					}
				}
				return false;
			}
		}

		/// <summary>
		/// A bound key is held down.
		/// </summary>
		public bool IsPressed {
			get {
				foreach (KeyCode key in keys) {
					if (Input.GetKey(key)) {
						return true;
					}
				}
				return false;
			}
		}
	}
}
