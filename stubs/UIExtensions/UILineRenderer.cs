// Stand-in for UI Extensions' UILineRenderer (the UnityEngine.UI.Extensions library is not available here).
namespace UnityEngine.UI.Extensions;

public class UILineRenderer : Graphic {
}
