using System;
using UnityEngine;
using Fungus;

namespace ZalnoFen {
	/// <summary>
	/// A command that runs one tween. The finishing action snaps to the final values when the
	/// tween ends, also when it is terminated early.
	/// </summary>
	public abstract class LeanTweenCommand : TerminableYieldCommand {
		[Tooltip("In seconds; if > 0, tween over time")]
		public FloatData _duration = new FloatData(0f);

		/// <summary>
		/// Forced to 0 while animations are globally suppressed.
		/// </summary>
		protected float Duration {
			get { return !CommandExtensions.PreventAnimations ? _duration.Value : 0f; }
		}

		protected void Run(LTDescr tween, Action onFinish) {
			tween.setOnComplete(onFinish);
			Run(new LeanTweenYieldInstruction(tween, true));
		}
	}
}
