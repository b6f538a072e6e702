namespace ZalnoFen {
	/// <summary>
	/// A command that can sit waiting (for other commands or for a click) before it continues.
	/// </summary>
	public interface IWaitCommand {
		bool Waiting { get; }
	}
}
