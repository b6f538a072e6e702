// Stand-in for UnityEngine.UI's ScrollRect (the Unity engine is not available here).
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI;

// The content is scrolled by its local position: vertical position 1 shows the top of the content
// (y = 0) and 0 the bottom (y = content height - viewport height); horizontal 0 is the left edge.
[RequireComponent(typeof(RectTransform))]
public class ScrollRect : UIBehaviour {
	[Serializable]
	public class ScrollRectEvent : UnityEvent<Vector2> { }

	public ScrollRectEvent onValueChanged = new ScrollRectEvent();

	Vector3 prevPosition;

	public RectTransform content { get; set; }

	// The visible area; without one, the ScrollRect's own rect is the view, as in Unity.
	public RectTransform viewport { get; set; }

	public Vector2 normalizedPosition {
		get { return new Vector2(horizontalNormalizedPosition, verticalNormalizedPosition); }
		set {
			if (content == null) return;
			var p = content.localPosition;
			p.x = -value.x * Scrollable(0);
			p.y = (1f - value.y) * Scrollable(1);
			Move(p);
		}
	}

	public float horizontalNormalizedPosition {
		get {
			float s = Scrollable(0);
			return content == null || s <= 0f ? 0f : Math.Clamp(-content.localPosition.x / s, 0f, 1f);
		}
		set { normalizedPosition = new Vector2(value, verticalNormalizedPosition); }
	}

	public float verticalNormalizedPosition {
		get {
			float s = Scrollable(1);
			return content == null || s <= 0f ? 1f : Math.Clamp(1f - content.localPosition.y / s, 0f, 1f);
		}
		set { normalizedPosition = new Vector2(horizontalNormalizedPosition, value); }
	}

	float Scrollable(int axis) {
		var view = viewport != null ? viewport : transform as RectTransform;
		float c = axis == 0 ? content.sizeDelta.x : content.sizeDelta.y;
		float v = view == null ? 0f : axis == 0 ? view.sizeDelta.x : view.sizeDelta.y;
		return Math.Max(0f, c - v);
	}

	void Move(Vector3 p) {
		if (content.localPosition == p) return;
		content.localPosition = p;
		prevPosition = p;
		onValueChanged.Invoke(normalizedPosition);
	}

	void OnEnable() {
		if (content != null) prevPosition = content.localPosition;
	}

	// Content moved by other code (a tween, a drag) reports its new position once a frame, as in Unity.
	void LateUpdate() {
		if (content == null || content.localPosition == prevPosition) return;
		prevPosition = content.localPosition;
		onValueChanged.Invoke(normalizedPosition);
	}
}
