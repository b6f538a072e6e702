using UnityEngine;
using UnityEngine.EventSystems;

namespace Garbenex.Player {
	// Stands in for the scene's selection setup: when its object is shown it becomes the event system's
	// selected object, so move and submit events from the input module reach the screen's handlers.
	public class SelectOnEnable : MonoBehaviour {
		void OnEnable() {
			if (EventSystem.current != null) EventSystem.current.SetSelectedGameObject(gameObject);
		}
	}
}
