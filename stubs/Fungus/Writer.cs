// Stand-in for Fungus's Writer (types text into a Text character by character; Fungus is not available here).
using System;
using System.Collections;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

namespace Fungus {
	/// <summary>
	/// Writes at writingSpeed characters per second of scaled time (0 or less: all at once). {i} and {/i} are
	/// written as rich-text italics (closed while the line is still being written); other braces are written as
	/// they are. With waitForInput it then waits for OnNextLineEvent.
	/// </summary>
	public class Writer : MonoBehaviour {
		[SerializeField] protected Text targetText;
		[SerializeField] protected float writingSpeed = 60f;

		private bool isWriting;
		private bool isWaitingForInput;
		private bool inputFlag;
		private int runId;

		public bool IsWriting { get { return isWriting; } }

		public bool IsWaitingForInput { get { return isWaitingForInput; } }

		public Text TargetText { get { return targetText; } set { targetText = value; } }

		/// <summary>A click or key press: ends a wait for input.</summary>
		public virtual void OnNextLineEvent() {
			inputFlag = true;
		}

		/// <summary>
		/// Starts writing content (after the current text when clear is false); onComplete runs when done.
		/// A line still being written is dropped without its onComplete.
		/// </summary>
		public virtual void Write(string content, bool clear, bool waitForInput, Action onComplete) {
			int id = ++runId;
			isWriting = false;
			isWaitingForInput = false;
			if (!gameObject.activeInHierarchy) {
				Debug.LogWarning("Writer on inactive " + name + " cannot write");
				return;
			}
			isWriting = true;
			inputFlag = false;
			var prefix = clear || targetText == null ? string.Empty : targetText.text;
			StartCoroutine(DoWrite(content ?? string.Empty, prefix, id, waitForInput, onComplete));
		}

		private IEnumerator DoWrite(string content, string prefix, int id, bool waitForInput, Action onComplete) {
			var written = new StringBuilder();
			bool italic = false;
			float budget = 0f;
			Show(prefix, written, italic);
			for (int i = 0; i < content.Length; i++) {
				if (string.CompareOrdinal(content, i, "{i}", 0, 3) == 0) {
					written.Append("<i>");
					italic = true;
					i += 2;
				} else if (string.CompareOrdinal(content, i, "{/i}", 0, 4) == 0) {
					written.Append("</i>");
					italic = false;
					i += 3;
				} else {
					if (writingSpeed > 0f) {
						while (budget < 1f) {
							yield return null;
							if (id != runId) yield break;
							budget += writingSpeed * Time.deltaTime;
						}
						budget -= 1f;
					}
					// A surrogate pair is one character on screen.
					int length = char.IsHighSurrogate(content[i]) && i + 1 < content.Length ? 2 : 1;
					written.Append(content, i, length);
					i += length - 1;
				}
				Show(prefix, written, italic);
			}
			if (waitForInput) {
				isWaitingForInput = true;
				inputFlag = false;
				while (!inputFlag) {
					yield return null;
					if (id != runId) yield break;
				}
				isWaitingForInput = false;
			}
			isWriting = false;
			if (onComplete != null) {
				onComplete();
			}
		}

		private void Show(string prefix, StringBuilder written, bool italic) {
			if (targetText != null) {
				targetText.text = prefix + written + (italic ? "</i>" : string.Empty);
			}
		}
	}
}
