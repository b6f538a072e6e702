// Stand-in for Fungus's SayDialog (the dialogue box that Say commands write into; Fungus is not available here).
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Fungus {
	/// <summary>
	/// Writes lines into storyText through a Writer on the same GameObject. Its CanvasGroup's alpha follows
	/// targetAlpha in LateUpdate: shown while writing, faded out (fadeDuration seconds) a short cool-down after
	/// writing ends when fadeWhenDone is set. The continue button (shown while the writer waits for input)
	/// calls the Writer's OnNextLineEvent.
	/// </summary>
	public class SayDialog : MonoBehaviour {
		public static List<SayDialog> activeSayDialogs = new List<SayDialog>();
		protected static Character speakingCharacter;

		[SerializeField] protected float fadeDuration = 0.25f;
		[SerializeField] protected Button continueButton;
		[SerializeField] protected Text storyText;
		[SerializeField] protected Text nameText;
		[SerializeField] protected Image characterImage;

		protected float targetAlpha;
		protected float fadeCoolDownTimer;
		protected bool fadeWhenDone = true;
		protected StringSubstituter stringSubstituter = new StringSubstituter();

		private Writer writer;
		private CanvasGroup canvasGroup;
		private Button wiredButton;

		static SayDialog() {
			Engine.ResetRequested += () => {
				activeSayDialogs.Clear();
				ActiveSayDialog = null;
				speakingCharacter = null;
			};
		}

		public static SayDialog ActiveSayDialog { get; set; }

		/// <summary>The active dialog, else the first enabled one in the loaded scenes (made active), else null.</summary>
		public static SayDialog GetSayDialog() {
			if (ActiveSayDialog == null) {
				ActiveSayDialog = activeSayDialogs.Count > 0 ? activeSayDialogs[0] : FindObjectOfType<SayDialog>();
			}
			return ActiveSayDialog;
		}

		public bool FadeWhenDone { get { return fadeWhenDone; } set { fadeWhenDone = value; } }

		protected virtual void OnEnable() {
			if (!activeSayDialogs.Contains(this)) {
				activeSayDialogs.Add(this);
			}
			WireContinueButton();
		}

		protected virtual void OnDisable() {
			activeSayDialogs.Remove(this);
		}

		protected virtual void LateUpdate() {
			UpdateAlpha();
			if (continueButton != null) {
				continueButton.gameObject.SetActive(GetWriter().IsWaitingForInput);
			}
		}

		protected virtual void UpdateAlpha() {
			if (GetWriter().IsWriting) {
				targetAlpha = 1f;
				fadeCoolDownTimer = 0.1f;
			} else if (fadeWhenDone && Mathf.Approximately(fadeCoolDownTimer, 0f)) {
				targetAlpha = 0f;
			} else {
				fadeCoolDownTimer = Mathf.Max(0f, fadeCoolDownTimer - Time.deltaTime);
			}
			var group = GetCanvasGroup();
			group.alpha = fadeDuration <= 0f ? targetAlpha : Mathf.MoveTowards(group.alpha, targetAlpha, Time.deltaTime / fadeDuration);
		}

		protected Writer GetWriter() {
			if (writer == null) {
				writer = GetComponent<Writer>();
				if (writer == null) {
					writer = gameObject.AddComponent<Writer>();
				}
			}
			if (writer.TargetText == null) {
				writer.TargetText = storyText;
			}
			return writer;
		}

		protected CanvasGroup GetCanvasGroup() {
			if (canvasGroup == null) {
				canvasGroup = GetComponent<CanvasGroup>();
				if (canvasGroup == null) {
					canvasGroup = gameObject.AddComponent<CanvasGroup>();
				}
			}
			return canvasGroup;
		}

		private void WireContinueButton() {
			if (continueButton != null && wiredButton != continueButton) {
				wiredButton = continueButton;
				continueButton.onClick.AddListener(() => GetWriter().OnNextLineEvent());
			}
		}

		public virtual void SetActive(bool state) {
			gameObject.SetActive(state);
		}

		public virtual void SetCharacter(Character character) {
			if (character == null) {
				if (characterImage != null) {
					characterImage.gameObject.SetActive(false);
				}
				if (nameText != null) {
					nameText.text = string.Empty;
				}
				speakingCharacter = null;
			} else {
				speakingCharacter = character;
				SetCharacterName(character.NameText, character.NameColor);
			}
		}

		public void SetCharacterImage(Sprite image) {
			if (characterImage == null) {
				return;
			}
			if (image != null) {
				characterImage.sprite = image;
				characterImage.gameObject.SetActive(true);
			} else {
				characterImage.gameObject.SetActive(false);
			}
		}

		public virtual void SetCharacterName(string name, Color color) {
			if (nameText != null) {
				nameText.text = stringSubstituter.SubstituteStrings(name);
				nameText.color = color;
			}
		}

		/// <summary>
		/// Writes text (after the current text unless clearPrevious); with waitForInput it then waits for the
		/// continue button or the Writer's OnNextLineEvent. onComplete runs at the end.
		/// </summary>
		public virtual void Say(string text, bool clearPrevious, bool waitForInput, bool fadeWhenDone, bool stopVoiceover, AudioClip voiceOverClip, Action onComplete) {
			if (!gameObject.activeSelf) {
				SetActive(true);
			}
			if (!gameObject.activeInHierarchy) {
				Debug.LogWarning("SayDialog " + name + " is inactive; line skipped: " + text);
				if (onComplete != null) {
					onComplete();
				}
				return;
			}
			WireContinueButton();
			this.fadeWhenDone = fadeWhenDone;
			var audioSource = GetComponent<AudioSource>();
			if (audioSource != null) {
				if (stopVoiceover) {
					audioSource.Stop();
				}
				if (voiceOverClip != null) {
					audioSource.clip = voiceOverClip;
					audioSource.Play();
				}
			}
			GetWriter().Write(text, clearPrevious, waitForInput, onComplete);
		}
	}
}
