using UnityEngine;

namespace ZalnoFen {
	/// <summary>
	/// Base for the game scene's UI handlers that reach the global state machine (options, log and
	/// the like); each game adds its own handlers.
	/// </summary>
	public class GameUIBridgeBehaviour : MonoBehaviour {
	}
}
