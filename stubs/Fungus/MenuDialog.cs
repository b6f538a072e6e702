// Stand-in for Fungus's MenuDialog (the choice menu that Menu commands fill; Fungus is not available here).
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Fungus {
	/// <summary>
	/// Its option buttons are the Buttons among its children (found in Awake, inactive ones included, and
	/// hidden then). Each option takes the first hidden button; clicking it clears and hides the menu and
	/// starts the option's block from a coroutine on that block's flowchart.
	/// </summary>
	public class MenuDialog : MonoBehaviour {
		[SerializeField] protected bool autoSelectFirstButton;

		protected Button[] cachedButtons = new Button[0];

		static MenuDialog() {
			Engine.ResetRequested += () => ActiveMenuDialog = null;
		}

		public static MenuDialog ActiveMenuDialog { get; set; }

		/// <summary>The active menu dialog, else the first one found in the loaded scenes (made active), else null.</summary>
		public static MenuDialog GetMenuDialog() {
			if (ActiveMenuDialog == null) {
				ActiveMenuDialog = FindObjectOfType<MenuDialog>();
			}
			return ActiveMenuDialog;
		}

		protected virtual void Awake() {
			cachedButtons = GetComponentsInChildren<Button>(true);
			foreach (var button in cachedButtons) {
				button.gameObject.SetActive(false);
			}
		}

		public virtual void SetActive(bool state) {
			gameObject.SetActive(state);
		}

		/// <summary>Hides every option button and drops its click listeners.</summary>
		public virtual void Clear() {
			StopAllCoroutines();
			foreach (var button in cachedButtons) {
				if (button != null) {
					button.onClick.RemoveAllListeners();
					button.gameObject.SetActive(false);
				}
			}
		}

		/// <summary>Shows the next hidden button with this text; false when every button is in use.</summary>
		public virtual bool AddOption(string text, bool interactable, Block targetBlock) {
			foreach (var button in cachedButtons) {
				if (button == null || button.gameObject.activeSelf) {
					continue;
				}
				button.gameObject.SetActive(true);
				button.interactable = interactable;
				var label = button.GetComponentInChildren<Text>();
				if (label != null) {
					label.text = text;
				}
				var eventSystem = EventSystem.current;
				if (interactable && autoSelectFirstButton && eventSystem != null && !IsOwnButton(eventSystem.currentSelectedGameObject)) {
					eventSystem.SetSelectedGameObject(button.gameObject);
				}
				button.onClick.AddListener(() => OnOptionClicked(targetBlock));
				return true;
			}
			return false;
		}

		private bool IsOwnButton(GameObject selected) {
			if (selected == null) {
				return false;
			}
			foreach (var button in cachedButtons) {
				if (button != null && button.gameObject == selected) {
					return true;
				}
			}
			return false;
		}

		private void OnOptionClicked(Block block) {
			var eventSystem = EventSystem.current;
			if (eventSystem != null) {
				eventSystem.SetSelectedGameObject(null);
			}
			Clear();
			// The dialog is hidden first, so the block is started from a coroutine on its flowchart.
			SetActive(false);
			if (block != null) {
				var flowchart = block.GetFlowchart();
				if (flowchart != null && flowchart.gameObject.activeInHierarchy) {
					flowchart.StartCoroutine(CallBlock(block));
				}
			}
		}

		protected IEnumerator CallBlock(Block block) {
			block.StartExecution();
			yield break;
		}
	}
}
