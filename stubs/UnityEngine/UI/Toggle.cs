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

	/// <summary>
	/// Unlike Unity, setting isOn involves no ToggleGroup.
	/// </summary>
	public bool isOn {
		get { return m_IsOn; }
		set {
			if (m_IsOn == value) return;
			m_IsOn = value;
			onValueChanged.Invoke(value);
		}
	}

	public virtual void OnSubmit(BaseEventData eventData) {
		if (IsActive() && IsInteractable()) isOn = !isOn;
	}
}
