using UnityEngine;

namespace ZalnoFen {
	/// <summary>
	/// A command that acts on one Actor. TargetAsyncBehaviour is the behaviour that keeps the
	/// actor's stash (the actor itself unless overridden); without one the command cannot stash.
	/// </summary>
	public abstract class ActorCommand : TerminableYieldCommand {
		[Tooltip("Actor to act on")]
		[SerializeField] protected Actor actor;

		protected Actor TargetActor {
			get { return actor; }
		}

		protected virtual AsyncBehaviour TargetAsyncBehaviour {
			get { return TargetActor; }
		}

		public virtual bool CanStash {
			get { return TargetAsyncBehaviour != null; }
		}

		public override bool CanPreview {
			get { return TargetActor != null; }
		}
	}
}
