// Stand-in for UI Extensions' UIPolygon (the UnityEngine.UI.Extensions library is not available here).
namespace UnityEngine.UI.Extensions;

public class UIPolygon : Graphic {
}
