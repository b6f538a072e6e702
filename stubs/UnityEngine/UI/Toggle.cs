// Stand-in for UnityEngine.UI's Toggle (the Unity engine is not available here).
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI;

public class Toggle : Selectable, ISubmitHandler {
	[Serializable]
	public class ToggleEvent : UnityEvent<bool> { }

	public ToggleEvent onValueChanged = new ToggleEvent();

	bool m_IsOn;
	ToggleGroup m_Group;

	public ToggleGroup group {
		get { return m_Group; }
		set {
			if (m_Group != null) m_Group.UnregisterToggle(this);
			m_Group = value;
			if (m_Group != null && IsActive()) {
				m_Group.RegisterToggle(this);
				if (m_IsOn) m_Group.NotifyToggleOn(this);
			}
		}
	}

	// As in Unity, only enabled toggles take part in their group.
	void OnEnable() {
		if (m_Group != null) {
			m_Group.RegisterToggle(this);
			if (m_IsOn) m_Group.NotifyToggleOn(this);
		}
	}

	void OnDisable() {
		if (m_Group != null) m_Group.UnregisterToggle(this);
	}

	public bool isOn {
		get { return m_IsOn; }
		set { Set(value); }
	}

	public void SetIsOnWithoutNotify(bool value) {
		Set(value, false);
	}

	void Set(bool value, bool sendCallback = true) {
		if (m_IsOn == value) return;
		// A group that does not allow switching off keeps its last toggle on.
		bool grouped = m_Group != null && m_Group.isActiveAndEnabled && IsActive();
		if (!value && grouped && !m_Group.allowSwitchOff && m_Group.IsOnlyToggleOn(this)) return;
		m_IsOn = value;
		if (value && grouped) m_Group.NotifyToggleOn(this, sendCallback);
		if (sendCallback) onValueChanged.Invoke(value);
	}

	public virtual void OnSubmit(BaseEventData eventData) {
		if (IsActive() && IsInteractable()) isOn = !isOn;
	}
}
