// Stand-in for UnityEngine.UI's Selectable, the base of interactive UI controls (the Unity engine is not available here).
using UnityEngine.EventSystems;

namespace UnityEngine.UI;

public class Selectable : UIBehaviour, IMoveHandler {
	public bool interactable { get; set; } = true;

	// Interactable when this control and every CanvasGroup above it allow interaction.
	public virtual bool IsInteractable() {
		if (!interactable) return false;
		foreach (var g in GetComponentsInParent<CanvasGroup>()) {
			if (!g.interactable) return false;
		}
		return true;
	}

	// Automatic navigation, simplified: Up/Left go to the previous and Down/Right to the next
	// active interactable Selectable among the siblings.
	public virtual void OnMove(AxisEventData eventData) {
		int step = eventData.moveDir == MoveDirection.Up || eventData.moveDir == MoveDirection.Left ? -1
			: eventData.moveDir == MoveDirection.Down || eventData.moveDir == MoveDirection.Right ? 1 : 0;
		var parent = transform.parent;
		if (step == 0 || parent == null) return;
		for (int i = transform.GetSiblingIndex() + step; i >= 0 && i < parent.childCount; i += step) {
			var s = parent.GetChild(i).GetComponent<Selectable>();
			if (s != null && s.IsActive() && s.IsInteractable()) {
				eventData.selectedObject = s.gameObject;
				return;
			}
		}
	}
}
