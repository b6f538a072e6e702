using UnityEngine;

namespace ZalnoFen {
	/// <summary>
	/// This is base class which helps with some task prioritization and stashing behaviors for multiple YieldInstructions.
	/// </summary>
	public class AsyncBehaviour : MonoBehaviour, IStashable {
		private TerminableYieldInstruction runningCommand;
		protected bool initialized = false;

		protected object stash;

		public virtual bool HasStash {
			get { return stash != null; }
		}
		public virtual void ClearStash() {
			stash = null;
		}
		public virtual void SaveStash() {

		}
		protected virtual void DoLoadStash() {
		}

		public virtual string GetStashDescription() {
			return stash == null ? string.Empty : stash.ToString();
		}
		public virtual void LoadStash() {
			if ( stash != null ) {
				// Resets to initial state before applying the stash, so anything the stash leaves
				// out goes back to its default.
				ResetAsyncBehaviour();
				DoLoadStash();
			}
		}

		public virtual void ResetAsyncBehaviour() {
			TerminateRunningCommand();
			Initialize();
		}

		protected virtual void InitializeIfNeeded() {
			// The flag is set before Initialize runs, so property getters called from Initialize
			// do not recurse into it.
			if ( !initialized ) {
				initialized = true;
				Initialize();
			}
		}

		protected virtual void Initialize() {
		}

		protected virtual void Awake() {
			InitializeIfNeeded();
		}
		protected virtual void OnEnable() {

		}
		protected virtual void OnDisable() {

		}

		/// <summary>
		/// Later callers only see the latest command; any earlier one that is still running and not
		/// terminated is no longer tracked.
		/// </summary>
		protected TerminableYieldInstruction Register( TerminableYieldInstruction command, bool terminatePrevious = true ) {
			if ( terminatePrevious ) {
				TerminateRunningCommand();
			}
			runningCommand = command;
			return command;
		}

		/// <summary>
		/// Terminates the running command if it is non-null, that it allows to be terminated, and is currently running.
		/// </summary>
		/// <returns> Whether we were able to terminate the running task. </returns>
		public bool TerminateRunningCommand() {
			// The cast to object compares plain references and skips any overloaded equality.
			if ( ( object ) runningCommand != null ) {
				if ( runningCommand.keepWaiting && runningCommand.MayTerminate ) {
					runningCommand.Terminate();
				}
				// only eliminate the reference if the command is basically complete.
				if ( !runningCommand.keepWaiting ) {
					runningCommand = null;
				}
			}
			// True when nothing is still running; a command that may not be terminated keeps it
			// false until it ends.
			return ( ( object ) runningCommand == null || !runningCommand.keepWaiting );
		}

		/// <summary> Get whether this behaviour has a running command. </summary>
		public bool Running {
			get { return ( ( object ) runningCommand != null && runningCommand.keepWaiting ); }
		}
	}
}
