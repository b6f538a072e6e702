using UnityEngine;

namespace ZalnoFen {
	/// <summary>
	/// A command that acts on one Actor. Its running work and its editor stash are kept on the
	/// actor's behaviour named by TargetAsyncBehaviour (the actor itself unless overridden).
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
