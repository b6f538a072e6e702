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
		public void SetLine(string text, Character character = null, bool waitForClick = true, bool fadeWhenDone = true) {
			storyText = text;
			this.character = character;
			this.waitForClick = waitForClick;
			this.fadeWhenDone = fadeWhenDone;
		}

		public virtual string GetStringId() {
			return "SAY." + GetFlowchartLocalizationId() + "." + itemId;
		}
	}
}
