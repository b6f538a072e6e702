// Stand-in for LeanTween's LeanTweenType easing enum (the LeanTween library is not available here).
public enum LeanTweenType {
	linear, easeInQuad, easeOutQuad, easeInOutQuad
}
