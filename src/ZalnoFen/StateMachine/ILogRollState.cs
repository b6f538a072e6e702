namespace ZalnoFen.StateMachine {
	/// <summary>
	/// The dialogue log that said lines are written to.
	/// </summary>
	public interface ILogRollState {
		void AppendToLog(string characterName, string content);
		void ReplaceLastLine(string characterName, string content);
		void Clear();
	}
}
