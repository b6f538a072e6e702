namespace ZalnoFen {
	/// <summary>
	/// A command that a click (or a stop command) can end early.
	/// </summary>
	public interface ITerminatable {
		bool Terminated { get; }
		bool MayTerminate { get; }
		void Terminate();
	}
}
