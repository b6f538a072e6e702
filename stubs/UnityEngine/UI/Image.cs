// Stand-in for UnityEngine.UI's Image (the Unity engine is not available here).
namespace UnityEngine.UI;

public class Image : Graphic {
	public Sprite sprite { get; set; }
}
