// Stand-in for UI Extensions' Accordion (the UnityEngine.UI.Extensions library is not available here).
namespace UnityEngine.UI.Extensions;

// Holds AccordionElements below it.
public class Accordion : MonoBehaviour {
	[SerializeField] float m_TransitionDuration = 0.3f;

	public float transitionDuration => m_TransitionDuration;
}
