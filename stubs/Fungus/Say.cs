// Stand-in for Fungus's Say command (writes a line into the active SayDialog; Fungus is not available here).
using UnityEngine;

namespace Fungus {
	public class Say : Command, ILocalizable {
		[SerializeField] protected string storyText = "";
		[SerializeField] protected Character character;
		[SerializeField] protected Sprite portrait;
		[SerializeField] protected AudioClip voiceOverClip;
		[SerializeField] protected bool showAlways = true;
		[SerializeField] protected int showCount = 1;
		[SerializeField] protected bool extendPrevious;
		[SerializeField] protected bool fadeWhenDone = true;
		[SerializeField] protected bool waitForClick = true;
		[SerializeField] protected bool stopVoiceover = true;
		[SerializeField] protected SayDialog setSayDialog;

		protected int executionCount;

		/// <summary>Stand-in builder hook: sets what a scene file would hold for this line.</summary>
		public void SetLine(string text, Character character = null, bool waitForClick = true, bool extendPrevious = false, bool fadeWhenDone = true, SayDialog sayDialog = null) {
			storyText = text;
			this.character = character;
			this.waitForClick = waitForClick;
			this.extendPrevious = extendPrevious;
			this.fadeWhenDone = fadeWhenDone;
			setSayDialog = sayDialog;
		}

		public override void OnEnter() {
			if (!showAlways && executionCount >= showCount) {
				Continue();
				return;
			}
			executionCount++;

			if (character != null && character.SetSayDialog != null) {
				SayDialog.ActiveSayDialog = character.SetSayDialog;
			}
			if (setSayDialog != null) {
				SayDialog.ActiveSayDialog = setSayDialog;
			}
			var sayDialog = SayDialog.GetSayDialog();
			if (sayDialog == null) {
				Continue();
				return;
			}

			sayDialog.SetActive(true);
			sayDialog.SetCharacter(character);
			sayDialog.SetCharacterImage(portrait);

			var content = storyText;
			foreach (var customTag in CustomTag.activeCustomTags) {
				if (!string.IsNullOrEmpty(customTag.TagStartSymbol)) {
					content = content.Replace(customTag.TagStartSymbol, customTag.ReplaceTagStartWith);
				}
				if (!string.IsNullOrEmpty(customTag.TagEndSymbol)) {
					content = content.Replace(customTag.TagEndSymbol, customTag.ReplaceTagEndWith);
				}
			}
			var flowchart = GetFlowchart();
			if (flowchart != null) {
				content = flowchart.SubstituteVariables(content);
			}
			sayDialog.Say(content, !extendPrevious, waitForClick, fadeWhenDone, stopVoiceover, voiceOverClip, Continue);
		}

		public override string GetSummary() {
			var speaker = character != null ? character.NameText + ": " : string.Empty;
			return speaker + "\"" + storyText + "\"";
		}

		public override Color GetButtonColor() {
			return new Color32(184, 210, 235, 255);
		}

		public override void OnReset() {
			executionCount = 0;
		}

		public virtual string GetStandardText() {
			return storyText;
		}

		public virtual void SetStandardText(string standardText) {
			storyText = standardText;
		}

		public virtual string GetDescription() {
			return string.Empty;
		}

		public virtual string GetStringId() {
			return "SAY." + GetFlowchartLocalizationId() + "." + itemId;
		}
	}
}
