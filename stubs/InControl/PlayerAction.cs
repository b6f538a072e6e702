// Stand-in for InControl's PlayerAction (the InControl library is not available here).
using UnityEngine;

namespace InControl;

// A button action bound to keyboard keys; its state is read from UnityEngine.Input for the current frame.
public class PlayerAction {
	readonly KeyCode[] keys;

	public PlayerAction(params KeyCode[] keys) {
		this.keys = keys;
	}

	public bool WasPressed => System.Array.Exists(keys, Input.GetKeyDown);
	public bool IsPressed => System.Array.Exists(keys, Input.GetKey);
	internal float Value => IsPressed ? 1f : 0f;

	// Held on the last frame: still held and not pressed this frame, or released this frame.
	internal float LastValue => System.Array.Exists(keys, k => (Input.GetKey(k) && !Input.GetKeyDown(k)) || Input.GetKeyUp(k)) ? 1f : 0f;
}
