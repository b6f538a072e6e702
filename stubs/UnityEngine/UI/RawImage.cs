// Stand-in for UnityEngine.UI's RawImage (the Unity engine is not available here).
namespace UnityEngine.UI;

public class RawImage : Graphic {
}
