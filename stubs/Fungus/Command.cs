// Stand-in for Fungus's Command (a step of a Block; Fungus is not available here).
using UnityEngine;

namespace Fungus {
	public class Command : MonoBehaviour {
		[SerializeField] protected int itemId = -1;
		[SerializeField] private Block parentBlock;
		[SerializeField] private int commandIndex = -1;

		public Block ParentBlock { get { return parentBlock; } set { parentBlock = value; } }

		public int CommandIndex { get { return commandIndex; } set { commandIndex = value; } }

		/// <summary>True from OnEnter until Continue (or until the block stops).</summary>
		public bool IsExecuting { get; set; }

		public virtual void OnEnter() {
		}

		/// <summary>Hands control back to the block; ignored unless this is the running command of a running block.</summary>
		public void Continue() {
			if (!IsExecuting || parentBlock == null || parentBlock.ActiveCommand != this) {
				return;
			}
			IsExecuting = false;
		}

		public virtual void OnReset() {
		}

		public virtual string GetSummary() {
			return string.Empty;
		}

		public virtual Color GetButtonColor() {
			return Color.white;
		}

		public virtual bool IsPropertyVisible(string propertyName) {
			return true;
		}

		public Flowchart GetFlowchart() {
			if (parentBlock != null) {
				var flowchart = parentBlock.GetFlowchart();
				if (flowchart != null) {
					return flowchart;
				}
			}
			return GetComponent<Flowchart>();
		}

		public string GetFlowchartLocalizationId() {
			var flowchart = GetFlowchart();
			return flowchart != null ? flowchart.LocalizationId : string.Empty;
		}
	}
}
