/*
 * Moves a RectTransform by shifting both anchors by the same offset, so the anchor box keeps its
 * size. Position is that offset measured from the starting anchors captured in Initialize, and
 * TargetPosition is where the latest move will end. Move either tweens with LeanTween or jumps at
 * once. The stash records the target, so loading it lands on the end point of an interrupted move.
 */
using UnityEngine;
namespace ZalnoFen {
	[DisallowMultipleComponent()]
	[RequireComponent(typeof(RectTransform))]

	/// <summary>
	/// Moves a RectTransform asynchronously by offsetting its anchors, and keeps the target
	/// position so that running animations can be cancelled.
	/// </summary>
	public class AsyncRectMoveBehaviour : AsyncBehaviour {
		[SerializeField]
		private MaybeVector2 cachedAnchorMin;
		[SerializeField]
		private MaybeVector2 cachedAnchorMax;

		private RectTransform rectTransform;
		private Vector2 startingAnchorMin;
		private Vector2 startingAnchorMax;

		private Vector2 targetPosition; // The target anchor offset.

		private RectTransform RectTransform {
			get { return rectTransform ? rectTransform : rectTransform = GetComponent<RectTransform>(); }
		}

		private Vector2 StartAnchorDelta {
			get { return startingAnchorMax - startingAnchorMin; }
		}

		public override void SaveStash() {
			InitializeIfNeeded();
			stash = TargetPosition;
		}
		protected override void DoLoadStash() {
			Position = ( Vector2 ) stash;
		}

		protected override void Initialize() {
			base.Initialize();
			// After the Mask results are applied, the current anchors become the baseline, so
			// Position and TargetPosition both start at zero.
			RectTransform.anchorMin = cachedAnchorMin.Mask( RectTransform.anchorMin );
			RectTransform.anchorMax = cachedAnchorMax.Mask( RectTransform.anchorMax );
			startingAnchorMin = RectTransform.anchorMin;
			startingAnchorMax = RectTransform.anchorMax;
			TargetPosition = Position;
		}

		public void BakeAnchorsIntoDefault( Vector2 startingAnchorMin, Vector2 startingAnchorMax ) {
		}
		/// <summary>
		/// Stops any move and keeps the target offset. It then replaces the baseline anchors with
		/// the given values or the current anchors, and reapplies that offset against the new
		/// baseline.
		/// </summary>
		public void ResetAnchor( Vector2? anchorMin = null, Vector2? anchorMax = null ) {
			TerminateRunningCommand();
			Vector2 pos = TargetPosition;
			startingAnchorMin = !anchorMin.HasValue ? RectTransform.anchorMin : anchorMin.Value;
			startingAnchorMax = !anchorMax.HasValue ? RectTransform.anchorMax : anchorMax.Value;
			Position = pos;
		}

		public TerminableYieldInstruction Move( Vector2 destination ) {
			return this.Move( destination, 0f );
		}
		public TerminableYieldInstruction Move( Vector2 destination, float duration ) {
			return this.Move( destination, duration, LeanTweenType.linear );
		}
		public virtual TerminableYieldInstruction Move( Vector2 destination, float duration, LeanTweenType ease ) {
			InitializeIfNeeded();
			// Unity's Vector2 == compares approximately. A matching destination or a duration of
			// zero or less jumps straight to the destination.
			if ( Position == destination || duration <= 0 ) {
				TerminateRunningCommand();

				Position = destination;
				TargetPosition = destination;
				return TerminableYieldInstruction.Complete;
			}

			TargetPosition = destination;
			// Each frame writes through SetPositionNoTargetMod, because the Position setter would
			// overwrite TargetPosition with every intermediate value.
			return Register( new LeanTweenYieldInstruction( LeanTween.value( gameObject, delegate (Vector2 v2) {
				SetPositionNoTargetMod( v2 );
			}, Position, destination, duration ).setOnComplete( delegate () {
				SetPositionNoTargetMod( destination );
			} ).setEase( ease ), true ), true );
		}

		/// <summary>
		/// Example: a baseline min of (0.2, 0.1) and max of (0.4, 0.5) with pos (0.1, 0) gives min
		/// (0.3, 0.1) and max (0.5, 0.5).
		/// </summary>
		private void SetPositionNoTargetMod( Vector2 pos ) {
			RectTransform.anchorMin = startingAnchorMin + pos;
			RectTransform.anchorMax = new Vector2( pos.x + startingAnchorMax.x, pos.y + startingAnchorMax.y );
		}

		public Vector2 TargetPosition {
			get { InitializeIfNeeded(); return targetPosition; }
			protected set { InitializeIfNeeded(); targetPosition = value; }
		}
		public Vector2 Position {
			get {
				InitializeIfNeeded();
				return RectTransform.anchorMin - startingAnchorMin;
			}
			set {
				InitializeIfNeeded();
				SetPositionNoTargetMod( value );
				TargetPosition = Position;
			}
		}
	}
}
