using UnityEngine;

namespace ZalnoFen {
	/// <summary>
	/// Editor debugging aid for fast-forwarding a story. While one is in the scene, the game state
	/// neither starts nor restores the story on its own, and animated commands run with no
	/// duration.
	/// </summary>
	public class FastForwardBehaviour : MonoBehaviour {
		protected virtual void OnEnable() {
			CommandExtensions.PreventAnimations = true;
		}

		protected virtual void OnDisable() {
			CommandExtensions.PreventAnimations = false;
		}
	}
}
