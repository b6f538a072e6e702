// Stand-in for UnityEngine.UI's ToggleGroup (the Unity engine is not available here).
using UnityEngine.EventSystems;

namespace UnityEngine.UI;

public class ToggleGroup : UIBehaviour {
}
