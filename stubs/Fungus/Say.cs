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

		public override string GetSummary() {
			var speaker = character != null ? character.NameText + ": " : string.Empty;
			return speaker + "\"" + storyText + "\"";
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
