using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Fungus;
using ZalnoFen.Serialization;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace ZalnoFen.UI {
	/// <summary>
	/// Choice menu that keeps a payload for every option on screen, so a save can hold an open menu
	/// and a load can rebuild it (Restore, then DeferredRestore in the subclass). Each option takes the
	/// first hidden cached button. When options have been added the menu saves itself to the game's
	/// autosave (the one GameScene writes on quit) at the end of the frame, unless SuppressSave is set.
	/// </summary>
	[RequireComponent(typeof(CanvasGroup))]
	public abstract class ZalnoFenMenuDialog<T> : MenuDialog where T : OptionPayload {
		protected bool buttonClicked;
		protected List<T> livePayloads = new List<T>();
		protected int addedCount;

		private int autosaveFrame = -1;

		public bool SuppressAnimations { get; set; }
		public bool SuppressSave { get; set; }

		/// <summary>
		/// The options on screen, in the order they were added.
		/// </summary>
		public IList<T> LivePayloads {
			get { return livePayloads.AsReadOnly(); }
		}

		protected override void Awake() {
			base.Awake();
			ClearImmediate();
		}

		public override bool AddOption(string text, bool interactable, Block targetBlock) {
			return OptionAdded(AddOptionInternal(text, interactable, targetBlock));
		}

		/// <summary>
		/// Called with the button an Add made (null when none was free): shows the menu, starts the
		/// button's entry and asks for the autosave.
		/// </summary>
		protected bool OptionAdded(Button button) {
			if (!button) {
				return false;
			}

			var group = GetComponent<CanvasGroup>();
			group.alpha = 1f;
			group.interactable = true;
			group.blocksRaycasts = true;

			if (isActiveAndEnabled) {
				if (!SuppressAnimations) {
					StartCoroutine(AnimateButtonEntry(button, addedCount - 1));
				}
				if (!SuppressSave && autosaveFrame != Time.frameCount) {
					autosaveFrame = Time.frameCount;
					StartCoroutine(Autosave());
				}
			}
			return true;
		}

		/// <summary>
		/// A plain option: no payload is kept for it, since the payload type is the subclass's.
		/// </summary>
		protected virtual Button AddOptionInternal(string text, bool interactable, Block targetBlock) {
			foreach (var button in cachedButtons) {
				if (button.gameObject.activeSelf) {
					continue;
				}

				button.gameObject.SetActive(true);
				button.interactable = interactable;

				var desc = button.GetComponent<ChoiceButtonDescription>();
				var label = desc && desc.titleText ? desc.titleText : button.GetComponentInChildren<Text>();
				if (label) {
					label.text = text;
				}

				var eventSystem = EventSystem.current;
				if (interactable && autoSelectFirstButton && eventSystem &&
					!cachedButtons.Select(x => x.gameObject).Contains(eventSystem.currentSelectedGameObject)) {
					eventSystem.SetSelectedGameObject(button.gameObject);
				}

				button.onClick.AddListener(() => {
					if (buttonClicked) {
						return;
					}
					buttonClicked = true;
					StopAllCoroutines();
					StartCoroutine(OnPlainOptionClicked(targetBlock));
				});
				addedCount++;
				return button;
			}
			return null;
		}

		private IEnumerator OnPlainOptionClicked(Block block) {
			if (EventSystem.current) {
				EventSystem.current.SetSelectedGameObject(null);
			}

			if (SuppressAnimations) {
				ClearImmediate();
			} else {
				yield return ClearAnimated();
			}

			if (block != null) {
				var flowchart = block.GetFlowchart();
				gameObject.SetActive(false);
				yield return flowchart.StartCoroutine(CallBlock(block));
			}
		}

		/// <summary>
		/// Rebuilds the menu a save held; an empty list leaves no menu open.
		/// </summary>
		public void Restore(IList<T> payloads) {
			ClearImmediate();
			if (payloads.Count == 0) {
				return;
			}
			gameObject.SetActive(true);
			StartCoroutine(DeferredRestore(new List<T>(payloads)));
		}

		protected abstract IEnumerator DeferredRestore(IList<T> payloads);

		protected virtual IEnumerator AnimateButtonEntry(Button button, int buttonNumber) {
			yield break;
		}

		/// <summary>
		/// Hides every option button and forgets the options, so the next pick counts again.
		/// </summary>
		protected virtual void ClearImmediate() {
			foreach (var button in cachedButtons) {
				if (button) {
					button.onClick.RemoveAllListeners();
					button.gameObject.SetActive(false);
					var group = button.GetComponent<CanvasGroup>();
					if (group) {
						group.alpha = 1f;
					}
				}
			}
			livePayloads.Clear();
			buttonClicked = false;
			addedCount = 0;
		}

		protected virtual IEnumerator ClearAnimated() {
			ClearImmediate();
			yield break;
		}

		/// <summary>
		/// Waits for the end of the frame so every option of the menu is in the save.
		/// </summary>
		private IEnumerator Autosave() {
			yield return new WaitForEndOfFrame();
			if (SuppressSave || addedCount == 0 || !SaveDepot.Instance ||
				SaveDepot.Instance.IsLoading || SaveDepot.Instance.IsSaving) {
				yield break;
			}
			SaveDepot.Instance.Save(GameScene.AutosaveName, SaveDepot.SaveMode.File);
		}
	}
}
