// Stand-in for Fungus's MenuDialog (the choice menu that Menu commands fill; Fungus is not available here).
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Fungus {
	/// <summary>
	/// Its option buttons are the Buttons among its children (found in Awake, inactive ones included, and
	/// hidden then). How an option fills a button is left to the deriving menu.
	/// </summary>
	public abstract class MenuDialog : MonoBehaviour {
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

		/// <summary>Shows an option on a free button; false when every button is in use.</summary>
		public abstract bool AddOption(string text, bool interactable, Block targetBlock);

		protected IEnumerator CallBlock(Block block) {
			block.StartExecution();
			yield break;
		}
	}
}
