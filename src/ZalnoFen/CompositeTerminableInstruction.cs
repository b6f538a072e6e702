using System.Collections.Generic;
using System.Linq;

namespace ZalnoFen {
	/// <summary>
	/// Waits while any of its instructions waits; Terminate ends them all.
	/// </summary>
	public class CompositeTerminableInstruction : TerminableYieldInstruction {
		private readonly TerminableYieldInstruction[] instructions;

		public CompositeTerminableInstruction(IEnumerable<TerminableYieldInstruction> instructions) {
			this.instructions = instructions.Where(i => (object)i != null).ToArray();
		}

		public CompositeTerminableInstruction(params TerminableYieldInstruction[] instructions)
			: this((IEnumerable<TerminableYieldInstruction>)instructions) {
		}

		public override bool keepWaiting {
			get { return instructions.Any(i => i.keepWaiting); }
		}

		/// <summary>
		/// True when every instruction that still waits may be terminated, so that Terminate
		/// really ends the whole group.
		/// </summary>
		public override bool MayTerminate {
			get { return instructions.All(i => !i.keepWaiting || i.MayTerminate); }
		}

		public override void Terminate() {
			foreach (TerminableYieldInstruction instruction in instructions) {
				if (instruction.keepWaiting && instruction.MayTerminate) {
					instruction.Terminate();
				}
			}
		}
	}
}
