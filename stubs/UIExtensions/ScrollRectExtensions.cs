// Stand-in for UI Extensions' ScrollRect extension methods (the UnityEngine.UI.Extensions library is not available here).
namespace UnityEngine.UI.Extensions;

public static class ScrollRectExtensions {
	// The content position that puts the child's position at the viewport's origin.
	public static Vector2 GetSnapToPositionToBringChildIntoView(this ScrollRect instance, RectTransform child) {
		Vector3 viewport = instance.viewport != null ? instance.viewport.localPosition : Vector3.zero;
		Vector3 c = child.localPosition;
		return new Vector2(-(viewport.x + c.x), -(viewport.y + c.y));
	}
}
