// Stand-in for UnityEngine.Canvas and UnityEngine.CanvasGroup (the Unity engine is not available here).
namespace UnityEngine {
	public sealed class Canvas : Behaviour {
		// The stand-in has no layout to rebuild.
		public static void ForceUpdateCanvases() { }
	}

	public sealed class CanvasGroup : Behaviour {
		[SerializeField] float m_Alpha = 1f;
		[SerializeField] bool m_Interactable = true;
		[SerializeField] bool m_BlocksRaycasts = true;
		public float alpha { get { return m_Alpha; } set { m_Alpha = Mathf.Clamp01(value); } }
		public bool interactable { get { return m_Interactable; } set { m_Interactable = value; } }
		public bool blocksRaycasts { get { return m_BlocksRaycasts; } set { m_BlocksRaycasts = value; } }
	}
}
