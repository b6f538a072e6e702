/*
 * Rotates a transform's local Euler angles, either immediately or through LeanTween.rotateLocal,
 * and keeps TargetRotation as the end point of the latest request. Initialize reconciles the scene
 * rotation with the serialized angles. The stash stores the target, so loading it applies the end
 * rotation instantly.
 */
using UnityEngine;

namespace ZalnoFen {
	[DisallowMultipleComponent]

	public class AsyncRotateBehaviour : AsyncBehaviour {
		[SerializeField]
		private MaybeVector3 cachedEulerAngles;

		private Vector3 targetRotation;

		public override void SaveStash() {
			InitializeIfNeeded();
			stash = TargetRotation;
		}

		protected override void DoLoadStash() {
			Rotation = ( Vector3 ) stash;
		}

		protected override void Initialize() {
			base.Initialize();

			// The serialized angles, when set, replace the scene rotation.
			Rotation = cachedEulerAngles.Mask( Rotation );
			TargetRotation = Rotation;
		}

		public TerminableYieldInstruction RotateAdd( Vector3 eulerAngles ) {
			return RotateAdd( eulerAngles, 0f );
		}
		public TerminableYieldInstruction RotateTo( Vector3 eulerAngles ) {
			return RotateTo( eulerAngles, 0f );
		}
		public TerminableYieldInstruction RotateAdd( Vector3 eulerAngles, float duration ) {
			return RotateAdd( eulerAngles, duration, LeanTweenType.linear );
		}
		public TerminableYieldInstruction RotateTo( Vector3 eulerAngles, float duration ) {
			return RotateTo( eulerAngles, duration, LeanTweenType.linear );
		}

		/// <summary>
		/// Adds to the target rather than to the current angles, so calls made during a tween stack
		/// up. For example, a target of (0, 0, 90) plus (0, 0, 45) requests (0, 0, 135).
		/// </summary>
		public TerminableYieldInstruction RotateAdd( Vector3 eulerAngles, float duration, LeanTweenType ease ) {
			return RotateTo( TargetRotation + eulerAngles, duration, ease );
		}

		public virtual TerminableYieldInstruction RotateTo( Vector3 eulerAngles, float duration, LeanTweenType ease ) {
			InitializeIfNeeded();

			// Compares against localEulerAngles, which Unity normalises to 0–360, so an angle like
			// -90 never matches and, given a duration, always tweens.
			if ( Rotation == eulerAngles || duration <= Mathf.Epsilon ) {
				TerminateRunningCommand();

				Rotation = eulerAngles;
				TargetRotation = eulerAngles;
				return TerminableYieldInstruction.Complete;
			}
			TargetRotation = eulerAngles;
			// The tween heads for TargetRotation, and the completion callback then writes the
			// exact requested angles.
			return Register( new LeanTweenYieldInstruction( LeanTween.rotateLocal( gameObject, TargetRotation, duration ).setOnComplete( delegate () {
				this.transform.localEulerAngles = eulerAngles;
			} ).setEase( ease ), true ), true );
		}

		/// <summary>
		/// Setting applies the value at once and sets the target to the same value, without
		/// stopping a running tween.
		/// </summary>
		public Vector3 Rotation {
			get { InitializeIfNeeded(); return transform.localEulerAngles; }
			set { InitializeIfNeeded(); transform.localEulerAngles = value; TargetRotation = value; }
		}

		public Vector3 TargetRotation {
			get { InitializeIfNeeded(); return targetRotation; }
			protected set { InitializeIfNeeded(); targetRotation = value; }
		}
	}
}
