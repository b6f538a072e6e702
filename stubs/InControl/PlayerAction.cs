// Stand-in for InControl's PlayerAction (the InControl library is not available here).
using System.Collections.Generic;
using UnityEngine;

namespace InControl;

// A button action bound to keyboard keys; its state is read from UnityEngine.Input for the current frame.
public class PlayerAction {
	readonly List<KeyCode> keys = new List<KeyCode>();

	public PlayerAction(string name, PlayerActionSet owner) {
		Name = name;
		Owner = owner;
	}

	public string Name { get; }
	public PlayerActionSet Owner { get; }

	// Stand-in binding: InControl binds its own Key enum; here the keys are UnityEngine KeyCodes.
	public void AddDefaultBinding(params KeyCode[] bindings) {
		foreach (var k in bindings) {
			if (!keys.Contains(k)) keys.Add(k);
		}
	}

	public bool IsPressed => keys.Exists(Input.GetKey);
	public bool WasPressed => keys.Exists(Input.GetKeyDown);
	public bool WasReleased => keys.Exists(Input.GetKeyUp);
	public float Value => IsPressed ? 1f : 0f;
	public bool HasChanged => IsPressed != LastIsPressed;

	// Held on the last frame: still held and not pressed this frame, or released this frame.
	internal bool LastIsPressed => keys.Exists(k => (Input.GetKey(k) && !Input.GetKeyDown(k)) || Input.GetKeyUp(k));
	internal float LastValue => LastIsPressed ? 1f : 0f;
}
