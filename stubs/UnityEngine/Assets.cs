// Stand-in for UnityEngine's plain asset types: ScriptableObject, TextAsset, Font, Resources (the Unity engine is not available here).
namespace UnityEngine {
	public class ScriptableObject : Object { }

	public class TextAsset : Object {
		readonly string m_Text;
		public TextAsset(string text) { m_Text = text ?? ""; }
		public string text { get { return m_Text; } }
	}

	public sealed class Font : Object { }

	public static class Resources {
		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { done = true, progressValue = 1f }; }
	}
}
