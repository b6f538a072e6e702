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
		public void SetOption(string text, Block targetBlock, bool interactable = true, bool hideIfVisited = false, MenuDialog menuDialog = null) {
			this.text = text;
			this.targetBlock = targetBlock;
			this.interactable = interactable;
			this.hideIfVisited = hideIfVisited;
			setMenuDialog = menuDialog;
		}

		/// <summary>Adds the option and continues at once; the choice itself starts the target block.</summary>
		public override void OnEnter() {
			if (setMenuDialog != null) {
				MenuDialog.ActiveMenuDialog = setMenuDialog;
			}
			bool hideOption = hideIfVisited && targetBlock != null && targetBlock.GetExecutionCount() > 0;
			if (!hideOption) {
				var menuDialog = MenuDialog.GetMenuDialog();
				if (menuDialog != null) {
					menuDialog.SetActive(true);
					var flowchart = GetFlowchart();
					var displayText = flowchart != null ? flowchart.SubstituteVariables(text) : text;
					menuDialog.AddOption(displayText, interactable, targetBlock);
				}
			}
			Continue();
		}

		public override string GetSummary() {
			return text + " -> " + (targetBlock != null ? targetBlock.BlockName : "<none>");
		}

		public override Color GetButtonColor() {
			return new Color32(184, 210, 235, 255);
		}

		public virtual string GetStandardText() {
			return text;
		}

		public virtual void SetStandardText(string standardText) {
			text = standardText;
		}

		public virtual string GetDescription() {
			return string.Empty;
		}

		public virtual string GetStringId() {
			return "MENU." + GetFlowchartLocalizationId() + "." + itemId;
		}
	}
}
