namespace ZalnoFen {
	/// <summary>
	/// A command that can show its effect in the editor without running the flowchart.
	/// </summary>
	public interface IPreviewable {
		bool AnimatedPreviewRunning { get; }
		bool CanPreview { get; }
		void Preview(bool animate);
	}
}
