// Stand-in for UnityEngine.UI's Graphic, the base of drawn UI elements (the Unity engine is not available here).
using UnityEngine.EventSystems;

namespace UnityEngine.UI;

[RequireComponent(typeof(RectTransform))]
public abstract class Graphic : UIBehaviour {
	Color m_Color = Color.white;

	public virtual Color color {
		get { return m_Color; }
		set { m_Color = value; }
	}

	public RectTransform rectTransform => transform as RectTransform;
}
