// Stand-in for UnityEngine.UI's Text (the Unity engine is not available here).
namespace UnityEngine.UI;

public class Text : Graphic {
	string m_Text = "";

	public virtual string text {
		get { return m_Text; }
		set { m_Text = value ?? ""; }
	}

	public Font font { get; set; }
	public int fontSize { get; set; } = 14;
	public float lineSpacing { get; set; } = 1f;
	public VerticalWrapMode verticalOverflow { get; set; } = VerticalWrapMode.Truncate;
}
