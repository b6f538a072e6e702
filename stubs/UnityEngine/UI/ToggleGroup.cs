// Stand-in for UnityEngine.UI's ToggleGroup (the Unity engine is not available here).
using System.Collections.Generic;
using System.Linq;
using UnityEngine.EventSystems;

namespace UnityEngine.UI;

public class ToggleGroup : UIBehaviour {
	readonly List<Toggle> toggles = new List<Toggle>();

	public bool allowSwitchOff { get; set; }

	public void RegisterToggle(Toggle toggle) {
		if (!toggles.Contains(toggle)) toggles.Add(toggle);
	}

	public void UnregisterToggle(Toggle toggle) {
		toggles.Remove(toggle);
	}

	// Turns every other toggle of the group off.
	public void NotifyToggleOn(Toggle toggle, bool sendCallback = true) {
		foreach (var t in toggles.ToArray()) {
			if (t == toggle || t == null || t.group != this || !t.isOn) continue;
			if (sendCallback) {
				t.isOn = false;
			} else {
				t.SetIsOnWithoutNotify(false);
			}
		}
	}

	public bool AnyTogglesOn() {
		return toggles.Any(t => t != null && t.group == this && t.isOn);
	}

	public IEnumerable<Toggle> ActiveToggles() {
		return toggles.Where(t => t != null && t.group == this && t.isOn);
	}

	public void SetAllTogglesOff(bool sendCallback = true) {
		bool old = allowSwitchOff;
		allowSwitchOff = true;
		foreach (var t in toggles.ToArray()) {
			if (t == null || t.group != this) continue;
			if (sendCallback) {
				t.isOn = false;
			} else {
				t.SetIsOnWithoutNotify(false);
			}
		}
		allowSwitchOff = old;
	}

	internal bool IsOnlyToggleOn(Toggle toggle) {
		return toggles.All(t => t == toggle || t == null || t.group != this || !t.isOn);
	}
}
