using System.Collections;
using UnityEngine;
using ZalnoFen;
using ZalnoFen.StateMachine;

/// <summary>
/// A state that is a UI object. It starts hidden and non-interactive; the default Enter shows it
/// and enables interaction, the default Exit hides it. Input comes from InControlInputBridge and
/// reads false while InputBlocked is set.
/// </summary>
public class AsyncStateBehaviour : MonoBehaviour, IAsyncState {
	public bool InputBlocked { get; protected set; }

	/// <summary>
	/// Submit pressed this frame.
	/// </summary>
	public bool InputDown {
		get { return !InputBlocked && InControlInputBridge.Instance.Actions.Submit.WasPressed; }
	}

	/// <summary>
	/// Submit held down.
	/// </summary>
	public bool InputHeld {
		get { return !InputBlocked && InControlInputBridge.Instance.Actions.Submit.IsPressed; }
	}

	/// <summary>
	/// Cancel pressed this frame.
	/// </summary>
	public bool CancelPressed {
		get { return !InputBlocked && InControlInputBridge.Instance.Actions.Cancel.WasPressed; }
	}

	protected virtual void Awake() {
		gameObject.SetActive(false);
		DisableInteraction();
	}

	public virtual IEnumerator Enter(IAsyncState previousState) {
		gameObject.SetActive(true);
		EnableInteraction();
		yield break;
	}

	public virtual IEnumerator Exit(IAsyncState newState) {
		// Only hides: the game state keeps its interaction for a return from options or the log,
		// whose Enter does not enable it again.
		gameObject.SetActive(false);
		yield break;
	}

	public virtual void Update() {
	}

	public virtual void Interrupt() {
	}

	protected virtual void EnableInteraction() {
		SetInteractable(true);
	}

	protected virtual void DisableInteraction() {
		SetInteractable(false);
	}

	private void SetInteractable(bool interactable) {
		CanvasGroup canvasGroup = GetComponent<CanvasGroup>();
		if (canvasGroup) {
			canvasGroup.interactable = interactable;
			canvasGroup.blocksRaycasts = interactable;
		}
	}
}
