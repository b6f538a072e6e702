namespace ZalnoFen {
	/// <summary>
	/// Waits while a tween runs. The tween is followed by its unique id, so a descriptor that
	/// LeanTween has recycled for a new tween is not mistaken for this one.
	/// </summary>
	public class LeanTweenYieldInstruction : TerminableYieldInstruction {
		private readonly int tweenId;
		private readonly bool justIgnore;
		private bool terminated;

		/// <summary>
		/// With justIgnore the rest of the tween may simply be skipped: Terminate cancels it and
		/// runs its onComplete, which snaps to the final values. Without it the instruction cannot
		/// be terminated and always waits for the tween to end.
		/// </summary>
		public LeanTweenYieldInstruction(LTDescr tween, bool justIgnore) {
			tweenId = tween.id;
			this.justIgnore = justIgnore;
		}

		public override bool keepWaiting {
			get { return !terminated && LeanTween.isTweening(tweenId); }
		}

		public override bool MayTerminate {
			get { return justIgnore; }
		}

		public override void Terminate() {
			if (!justIgnore || terminated) {
				return;
			}
			terminated = true;
			if (LeanTween.isTweening(tweenId)) {
				LeanTween.cancel(tweenId, true);
			}
		}
	}
}
