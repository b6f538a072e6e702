// Stand-in for Fungus's Menu command (adds a choice to the active MenuDialog; Fungus is not available here).
using UnityEngine;

namespace Fungus {
	public class Menu : Command, ILocalizable {
		[SerializeField] protected string text = "Option Text";
		[SerializeField] protected Block targetBlock;
		[SerializeField] protected bool hideIfVisited;
		[SerializeField] protected bool interactable = true;
		[SerializeField] protected MenuDialog setMenuDialog;

		/// <summary>Stand-in builder hook: sets what a scene file would hold for this option.</summary>
		public void SetOption(string text, Block targetBlock) {
			this.text = text;
			this.targetBlock = targetBlock;
		}

		public virtual string GetStringId() {
			return "MENU." + GetFlowchartLocalizationId() + "." + itemId;
		}
	}
}
