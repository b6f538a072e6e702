using System;
using System.Text.RegularExpressions;
using UnityEngine;
using ZalnoFen.Serialization;
using ZalnoFen.StateMachine;

namespace ZalnoFen {
	/// <summary>
	/// The say dialog of the ZalnoFen commands. Every line said goes to the dialogue log (a line
	/// that extends the previous one replaces the log's last line) and is marked as read. Submit
	/// ends the wait of the commands that wait for a click.
	/// </summary>
	public class SayDialog : Fungus.SayDialog {
		private static readonly Regex markup = new Regex(@"\{[^{}]*\}");
		private static int lastAdvanceFrame = -1;

		private string lastLoggedLine = string.Empty;

		public override void Say(string text, bool clearPrevious, bool waitForInput, bool fadeWhenDone, bool stopVoiceover, AudioClip voiceOverClip, Action onComplete) {
			LogLine(text, clearPrevious);
			base.Say(text, clearPrevious, waitForInput, fadeWhenDone, stopVoiceover, voiceOverClip, onComplete);
		}

		/// <summary>
		/// One press advances the story once, however many dialogs are active.
		/// </summary>
		protected virtual void Update() {
			if (!Application.isPlaying || lastAdvanceFrame == Time.frameCount) {
				return;
			}
			if (InControlInputBridge.Instance.Actions.Submit.WasPressed) {
				lastAdvanceFrame = Time.frameCount;
				CommandExtensions.TerminateRunningCommandsOnClick();
			}
		}

		private void LogLine(string text, bool clearPrevious) {
			string line = markup.Replace(text ?? string.Empty, string.Empty);
			if (line.Length > 0 && SaveDepot.Instance) {
				SaveDepot.Instance.MarkTextAsRead(line);
			}

			ILogRollState log = LogRollState.Instance;
			UnityEngine.Object logObject = log as UnityEngine.Object;
			if (log == null || (!ReferenceEquals(logObject, null) && !logObject)) {
				return;
			}
			if (clearPrevious) {
				lastLoggedLine = line;
				log.AppendToLog(SpeakerName, lastLoggedLine);
			} else {
				lastLoggedLine += line;
				log.ReplaceLastLine(SpeakerName, lastLoggedLine);
			}
		}

		private string SpeakerName {
			get {
				if (nameText != null) {
					return nameText.gameObject.activeSelf ? nameText.text : string.Empty;
				}
				return speakingCharacter != null ? speakingCharacter.NameText : string.Empty;
			}
		}
	}
}
