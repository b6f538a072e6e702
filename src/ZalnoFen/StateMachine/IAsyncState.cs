using System.Collections;

namespace ZalnoFen.StateMachine {
	/// <summary>
	/// A state whose Enter and Exit run as coroutines. The state machine runs the old state's Exit
	/// and the new state's Enter side by side.
	/// </summary>
	public interface IAsyncState {
		IEnumerator Enter(IAsyncState previousState);
		IEnumerator Exit(IAsyncState newState);
		/// <summary>
		/// Called when a forced transition cuts this state's running Enter or Exit short.
		/// </summary>
		void Interrupt();
	}
}
