using UnityEngine;
using Fungus;

namespace ZalnoFen {
	/// <summary>
	/// A command that can be ended early. The base Terminate does nothing: it neither continues
	/// the block nor stops coroutines, so subclasses end their own work and continue themselves.
	/// </summary>
	public abstract class DiscreteCommand : Command {
		[Tooltip("Can this command be terminated early by a click?")]
		[SerializeField] public bool allowEarlyTerminate = true;

		public virtual void Terminate() {
		}

		public virtual bool MayTerminate {
			get { return allowEarlyTerminate; }
		}
	}
}
