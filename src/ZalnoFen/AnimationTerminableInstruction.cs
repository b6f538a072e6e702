using UnityEngine;

namespace ZalnoFen {
	/// <summary>
	/// Plays a legacy animation clip and waits while it plays. A null or empty clip name plays the
	/// default clip.
	/// </summary>
	public class AnimationTerminableInstruction : TerminableYieldInstruction {
		private readonly Animation animation;
		private readonly string clipName;
		private readonly bool scrubToEndOnTerminate;
		private readonly bool started;
		private bool terminated;

		/// <summary>
		/// With scrubToEndOnTerminate, Terminate jumps the clip to its last frame, where it ends;
		/// otherwise Terminate stops it where it is.
		/// </summary>
		public AnimationTerminableInstruction(Animation animation, string clipName, bool scrubToEndOnTerminate) {
			this.animation = animation;
			this.scrubToEndOnTerminate = scrubToEndOnTerminate;
			if (!animation) {
				return;
			}
			if (string.IsNullOrEmpty(clipName)) {
				this.clipName = animation.clip ? animation.clip.name : null;
				started = animation.Play();
			} else {
				this.clipName = clipName;
				started = animation.Play(clipName);
			}
		}

		public override bool keepWaiting {
			get { return started && !terminated && animation && animation.isPlaying; }
		}

		public override void Terminate() {
			if (terminated) {
				return;
			}
			terminated = true;
			if (!started || !animation || !animation.isPlaying) {
				return;
			}
			AnimationState state = string.IsNullOrEmpty(clipName) ? null : animation[clipName];
			if (scrubToEndOnTerminate && state != null) {
				state.normalizedTime = state.speed < 0f ? 0f : 1f;
			} else {
				animation.Stop();
			}
		}
	}
}
