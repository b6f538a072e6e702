namespace ZalnoFen.StateMachine {
	/// <summary>
	/// A state whose Enter and Exit finish at once.
	/// </summary>
	public interface IState {
		void Enter(IState previousState);
		void Exit(IState newState);
	}
}
