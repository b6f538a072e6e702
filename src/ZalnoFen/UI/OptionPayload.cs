using System;

namespace ZalnoFen.UI {
	/// <summary>
	/// One menu option as it was shown: its button index, text, whether it could be picked and the
	/// name of the block it starts. A saved menu is rebuilt from these.
	/// </summary>
	[Serializable]
	public class OptionPayload {
		public int idx;
		public string text;
		public bool interactable;
		public string targetBlockName;

		public OptionPayload(int idx, string text, bool interactable, string targetBlockName) {
			this.idx = idx;
			this.text = text;
			this.interactable = interactable;
			this.targetBlockName = targetBlockName;
		}
	}
}
