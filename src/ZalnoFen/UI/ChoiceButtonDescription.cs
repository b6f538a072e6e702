using UnityEngine;
using UnityEngine.UI;

namespace ZalnoFen.UI {
	/// <summary>
	/// The parts of a menu option button that the menu dialog fills in.
	/// </summary>
	public class ChoiceButtonDescription : MonoBehaviour {
		public Text titleText;
		public Text subTitleText;
		public Image factionImage;
		public Image fallbackImage;
	}
}
