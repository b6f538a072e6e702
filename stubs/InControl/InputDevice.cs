// Stand-in for InControl's InputDevice (the InControl library is not available here).
using UnityEngine;

namespace InControl;

// The keyboard, read through UnityEngine.Input.
public class InputDevice {
	public bool AnyButtonWasPressed => Input.anyKeyDown;
}
