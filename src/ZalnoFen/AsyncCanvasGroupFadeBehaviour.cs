/*
 * Fades a CanvasGroup's alpha over time while remembering the opacity the fade is heading for.
 * Initialize applies the serialized cachedOpacity when its useValue flag is set, and otherwise
 * adopts the current alpha as the target. Fade then either sets the alpha at once or registers a
 * LeanTween that replaces any fade still running. Every property access triggers lazy
 * initialization, so values read before Awake are already set up.
 */
using UnityEngine;

namespace ZalnoFen {
	[DisallowMultipleComponent()]
	[RequireComponent(typeof(CanvasGroup))]

	/// <summary>
	/// Handles async adjustment of opacity for any *UI object with an associated CanvasGroup component*.
	/// </summary>
	public class AsyncCanvasGroupFadeBehaviour : AsyncBehaviour {
		private CanvasGroup canvasGroup;
		[SerializeField]
		private MaybeFloat cachedOpacity;

		private float targetOpacity;

		private CanvasGroup CanvasGroup {
			get { return canvasGroup ? canvasGroup : canvasGroup = GetComponent<CanvasGroup>(); }
		}

		/// <summary>
		/// The stash holds the current alpha rather than TargetOpacity, so a stash taken mid-fade
		/// records the intermediate value.
		/// </summary>
		public override void SaveStash() {
			InitializeIfNeeded();
			stash = Opacity;
		}

		protected override void DoLoadStash() {
			Opacity = ( float ) stash;
		}

		public override string GetStashDescription() {
			return stash == null ? string.Empty : ( ( float ) stash ).ToString( "0.00" );
		}

		protected override void Initialize() {
			base.Initialize();

			if ( cachedOpacity.useValue ) {
				float opacity = cachedOpacity.value;
				Opacity = opacity;
				TargetOpacity = opacity;
			}
			else {
				TargetOpacity = Opacity;
			}
		}

		public TerminableYieldInstruction Fade( float targetOpacity ) {
			return this.Fade( targetOpacity, 0 );
		}
		public TerminableYieldInstruction Fade( float targetOpacity, float duration ) {
			return this.Fade( targetOpacity, duration, LeanTweenType.linear );
		}
		public virtual TerminableYieldInstruction Fade( float opacity, float duration, LeanTweenType ease ) {
			InitializeIfNeeded();

			// Mathf.Approximately tolerates float noise. A duration of zero or less, or an opacity
			// already reached, is applied immediately after stopping any running fade.
			if ( Mathf.Approximately( Opacity, opacity ) || duration <= 0 ) {
				TerminateRunningCommand();
				Opacity = opacity;
				TargetOpacity = opacity;
				return TerminableYieldInstruction.Complete;
			}

			TargetOpacity = opacity;
			return Register( new LeanTweenYieldInstruction( LeanTween.value( gameObject, delegate (float f) {
				canvasGroup.alpha = f;
			}, Opacity, opacity, duration ).setOnComplete( delegate () {
				canvasGroup.alpha = opacity;
			} ).setEase( ease ), true ), true );
		}

		public float TargetOpacity {
			get { InitializeIfNeeded(); return targetOpacity; }
			protected set { InitializeIfNeeded(); this.targetOpacity = value; }
		}

		public float Alpha {
			get { InitializeIfNeeded(); return CanvasGroup.alpha; }
			set { InitializeIfNeeded(); CanvasGroup.alpha = value; TargetOpacity = value; }
		}
		public float Opacity {
			get { return Alpha; }
			set { Alpha = value; }
		}
	}
}
