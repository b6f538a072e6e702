using UnityEngine;

namespace ZalnoFen {
	/// <summary>
	/// A yield instruction that can be ended early. After Terminate, keepWaiting is false.
	/// </summary>
	public abstract class TerminableYieldInstruction : CustomYieldInstruction {
		/// <summary>
		/// An instruction that is already finished.
		/// </summary>
		public static TerminableYieldInstruction Complete { get; } = new CompleteInstruction();

		/// <summary>
		/// Whether Terminate may be called to end this instruction early.
		/// </summary>
		public virtual bool MayTerminate {
			get { return true; }
		}

		public abstract void Terminate();

		private sealed class CompleteInstruction : TerminableYieldInstruction {
			public override bool keepWaiting {
				get { return false; }
			}

			public override void Terminate() {
			}
		}
	}
}
