/*
 * Scales a transform's localScale, either immediately or by a LeanTween on a Vector3, and
 * remembers TargetScale3 as the end of the latest request. The two-dimensional overloads and
 * properties keep the current z, so 2D callers leave depth scale unchanged. The stash stores the
 * target scale and loads it instantly.
 */
using UnityEngine;

namespace ZalnoFen {
	[DisallowMultipleComponent()]

	/// <summary>
	/// Scales a transform asynchronously and keeps the target scale so that
	/// running animations can be cancelled.
	/// </summary>
	public class AsyncScaleBehaviour : AsyncBehaviour {
		[SerializeField]
		private MaybeVector3 cachedScale;

		private Vector3 targetScale3;
		
		protected override void Initialize() {
			base.Initialize();

			Scale3 = cachedScale.Mask( Scale3 );
			TargetScale3 = Scale3;
		}

		public override void SaveStash() {
			InitializeIfNeeded();
			stash = TargetScale3;
		}

		/// <summary>
		/// Casts to Vector2 so the description shows only x and y.
		/// </summary>
		public override string GetStashDescription() {
			return stash == null ? string.Empty : ( ( Vector2 ) ( Vector3 ) stash ).ToString();
		}

		protected override void DoLoadStash() {
			Scale3 = ( Vector3 ) stash;
		}

		public TerminableYieldInstruction Scale( Vector2 scale ) {
			// Example: with localScale (1, 1, 2), Scale(new Vector2(3, 3)) requests (3, 3, 2).
			return this.Scale( new Vector3( scale.x, scale.y, Scale3.z ) );
		}
		public TerminableYieldInstruction Scale( Vector3 scale ) {
			return this.Scale( scale, 0f );
		}
		public TerminableYieldInstruction Scale( Vector2 scale, float duration ) {
			return this.Scale( new Vector3( scale.x, scale.y, Scale3.z ), duration, LeanTweenType.linear );
		}
		public TerminableYieldInstruction Scale( Vector3 scale, float duration ) {
			return this.Scale( scale, duration, LeanTweenType.linear );
		}
		public TerminableYieldInstruction Scale( Vector2 scale, float duration, LeanTweenType ease ) {
			return this.Scale( new Vector3( scale.x, scale.y, Scale3.z ), duration, ease );
		}

		public virtual TerminableYieldInstruction Scale( Vector3 scale, float duration, LeanTweenType ease ) {
			InitializeIfNeeded();
			// Vector3 == compares approximately. An equal scale, or a duration at or below
			// Mathf.Epsilon, is applied at once after stopping any running scale.
			if ( Scale3 == scale || duration <= Mathf.Epsilon ) {
				TerminateRunningCommand();

				Scale3 = scale;
				TargetScale3 = scale;
				return TerminableYieldInstruction.Complete;
			}
			TargetScale3 = scale;
			// Each frame writes localScale directly rather than through Scale3, whose setter would
			// reset TargetScale3 every frame.
			return Register( new LeanTweenYieldInstruction( LeanTween.value( gameObject, delegate (Vector3 v3) {
				this.transform.localScale = v3;
			}, Scale3, scale, duration ).setOnComplete( delegate () {
				this.transform.localScale = scale;
			} ).setEase( ease ), true ), true );
		}

		public Vector3 Scale3 {
			get { InitializeIfNeeded(); return transform.localScale; }
			set { InitializeIfNeeded(); transform.localScale = value; TargetScale3 = value; }
		}
		public Vector2 Scale2 {
			get { Vector3 val = Scale3; return new Vector2( val.x, Scale3.y ); }
			set {  Scale3 = new Vector3( value.x, value.y, Scale3.z ); }
		}
		public Vector3 TargetScale3 {
			get { InitializeIfNeeded(); return targetScale3; }
			protected set { InitializeIfNeeded(); this.targetScale3 = value; }
		}
		/// <summary>
		/// The implicit Vector3-to-Vector2 conversion drops z.
		/// </summary>
		public Vector2 TargetScale2 {
			get { return TargetScale3; }
		}
	}
}
