// Stand-in for UI Extensions' Accordion (the UnityEngine.UI.Extensions library is not available here).
namespace UnityEngine.UI.Extensions;

// Holds AccordionElements below it; a ToggleGroup on the same object makes them exclusive.
public class Accordion : MonoBehaviour {
	[SerializeField] float m_TransitionDuration = 0.3f;

	public float transitionDuration {
		get { return m_TransitionDuration; }
		set { m_TransitionDuration = value; }
	}
}
