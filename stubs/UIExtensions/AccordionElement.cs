// Stand-in for UI Extensions' AccordionElement (the UnityEngine.UI.Extensions library is not available here).
namespace UnityEngine.UI.Extensions;

// An expandable entry of an Accordion: a Toggle whose isOn is "expanded". Layout is not modelled.
public class AccordionElement : Toggle {
	Accordion m_Accordion;

	public Accordion Accordion {
		get {
			if (m_Accordion == null) m_Accordion = GetComponentInParent<Accordion>();
			return m_Accordion;
		}
	}
}
