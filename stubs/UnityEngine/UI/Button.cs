// Stand-in for UnityEngine.UI's Button (the Unity engine is not available here).
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI;

public class Button : Selectable, ISubmitHandler {
	[Serializable]
	public class ButtonClickedEvent : UnityEvent { }

	ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

	public ButtonClickedEvent onClick => m_OnClick;

	// A submit press clicks the button when it is active and interactable.
	public virtual void OnSubmit(BaseEventData eventData) {
		if (!IsActive() || !IsInteractable()) return;
		m_OnClick.Invoke();
	}
}
