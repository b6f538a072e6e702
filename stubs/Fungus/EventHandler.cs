// Stand-in for Fungus's EventHandler and MessageReceived (what starts a Block; Fungus is not available here).
using UnityEngine;

namespace Fungus {
	/// <summary>Sits on the flowchart's GameObject and starts its ParentBlock when its event happens.</summary>
	public class EventHandler : MonoBehaviour {
		[SerializeField] private Block parentBlock;

		public Block ParentBlock { get { return parentBlock; } set { parentBlock = value; } }

		public virtual bool ExecuteBlock() {
			if (parentBlock == null) {
				return false;
			}
			var flowchart = parentBlock.GetFlowchart();
			return flowchart != null && flowchart.ExecuteBlock(parentBlock);
		}
	}

	/// <summary>Starts its block when Flowchart.SendFungusMessage sends the matching message.</summary>
	public class MessageReceived : EventHandler {
		public string message = "";

		public void OnSendFungusMessage(string messageName) {
			if (message == messageName) {
				ExecuteBlock();
			}
		}
	}
}
