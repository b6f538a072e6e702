/*
 * Drives a UI character built from two stacked Images. liveImage shows the current sprite, and
 * crossfadeImage fades a new sprite in over it, after which the new sprite moves to liveImage and
 * crossfadeImage is cleared. Opacity, position, scale and rotation are forwarded to the sibling
 * fade, move, scale and rotate behaviours, each of which tracks its own running tween, so only
 * image crossfades occupy this component's running command. Stashing records the live sprite, and
 * ResetActor returns this component and each sibling to its initialized state.
 */
using System.Linq;
using ZalnoFen.Serialization;
using UnityEngine;
using UnityEngine.UI;

namespace ZalnoFen {
	[RequireComponent(typeof(RectTransform))]
	[RequireComponent(typeof(CanvasGroup))]
	[RequireComponent(typeof(AsyncCanvasGroupFadeBehaviour))]
	[RequireComponent(typeof(AsyncRectMoveBehaviour))]
	[RequireComponent(typeof(AsyncScaleBehaviour))]
	[RequireComponent(typeof(AsyncRotateBehaviour))]
	public class Actor : AsyncBehaviour {
		/// <summary>
		/// ChangeImage substitutes this sprite for a null request, and it is what crossfadeImage
		/// holds whenever no fade is running.
		/// </summary>
		[SerializeField]
		protected Sprite clearSprite;
		[SerializeField]
		protected Sprite defaultSprite;
		[SerializeField]
		protected Image liveImage;
		[SerializeField]
		protected Image crossfadeImage;
		[SerializeField]
		private string actorName;

		/// <summary>
		/// Matches case-insensitively by lowering both sides and returns the first hit or null.
		/// FindObjectsOfType scans the scene on every call and skips inactive objects. A null name
		/// throws at ToLower.
		/// </summary>
		public static Actor GetByName( string name ) {
			name = name.ToLower();
			return FindObjectsOfType<Actor>().Where( a => a.ActorName.ToLower() == name ).FirstOrDefault();
		}

		public string ImageName {
			get {
				// During a crossfade the incoming sprite sits on crossfadeImage, so it is reported
				// ahead of the live one. Sprites named "clear" and a missing live sprite yield an
				// empty string.
				if ( CrossfadeSprite && CrossfadeSprite.name != "clear" ) {
					return CrossfadeSprite.name;
				}
				return !LiveSprite ? string.Empty : LiveSprite.name == "clear" ? string.Empty : LiveSprite.name;
			}
		}

		/// <summary>
		/// Falls back to the GameObject name when no actorName is serialized, and this is the value
		/// GetByName compares against.
		/// </summary>
		public string ActorName {
			get { return string.IsNullOrEmpty( actorName ) ? name : actorName; }
		}

		public override string GetStashDescription() {
			return !HasStash ? string.Empty : ( stash as Sprite ).name;
		}

		/// <summary>
		/// Records only the live sprite; a sprite still fading in on crossfadeImage is not
		/// captured.
		/// </summary>
		public override void SaveStash() {
			stash = liveImage.sprite;
		}

		/// <summary>
		/// Runs after the base LoadStash has reset this component, and it applies the sprite
		/// instantly because the duration is zero.
		/// </summary>
		protected override void DoLoadStash() {
			ChangeImage( ( Sprite ) stash, 0f );
		}

		/// <summary>
		/// ResetAsyncBehaviour re-runs Initialize, which restores the default or clear sprite. Each
		/// sibling's reset re-runs its own Initialize to reapply its serialized starting value. The
		/// null checks skip siblings that are absent.
		/// </summary>
		public void ResetActor() {
			TerminateRunningCommand();
			ResetAsyncBehaviour();
			if ( AsyncRotateBehaviour ) {
				AsyncRotateBehaviour.ResetAsyncBehaviour();
			}
			if ( AsyncCanvasGroupFadeBehaviour ) {
				AsyncCanvasGroupFadeBehaviour.ResetAsyncBehaviour();
			}
			if ( AsyncRectMoveBehaviour ) {
				AsyncRectMoveBehaviour.ResetAsyncBehaviour();
			}
			if ( AsyncScaleBehaviour ) {
				AsyncScaleBehaviour.ResetAsyncBehaviour();
			}
		}

		/// <summary>
		/// Runs from Awake through InitializeIfNeeded, and again on every reset or stash load, so
		/// it also wipes any sprite left over from an earlier crossfade.
		/// </summary>
		protected override void Initialize() {
			if ( !liveImage ) {
				Debug.Log( "Actor#Initialize passing; no image actor!" );
				return;
			}
			if ( defaultSprite ) {
				liveImage.sprite = defaultSprite;
			}
			else {
				liveImage.sprite = clearSprite;
			}
			crossfadeImage.sprite = clearSprite;
		}

		/// <summary>
		/// base.Awake runs Initialize first. The crossfade image then stays hidden until
		/// ChangeImage enables it for a fade.
		/// </summary>
		protected override void Awake() {
			base.Awake();
			if ( crossfadeImage ) {
				crossfadeImage.enabled = false;
			}
			if ( this.GetComponent<AsyncScaleBehaviour>() == null ) {
				this.gameObject.AddComponent<AsyncScaleBehaviour>();
			}
			if ( this.GetComponent<AsyncRotateBehaviour>() == null ) {
				this.gameObject.AddComponent<AsyncRotateBehaviour>();
			}
		}

		/// <summary>
		/// The shorter overloads fill in zero duration, no hold and linear easing, and a zero
		/// duration makes the change instant.
		/// </summary>
		public TerminableYieldInstruction ChangeImage( Sprite image ) {
			return this.ChangeImage( image, 0, false, LeanTweenType.linear );
		}
		public TerminableYieldInstruction ChangeImage( Sprite image, float duration ) {
			return this.ChangeImage( image, duration, false, LeanTweenType.linear );
		}
		public TerminableYieldInstruction ChangeImage( Sprite image, bool holdPreviousImage ) {
			return this.ChangeImage( image, 0, holdPreviousImage, LeanTweenType.linear );
		}

		public TerminableYieldInstruction ChangeImage( Sprite image, LeanTweenType ease ) {
			return this.ChangeImage( image, 0, false, ease );
		}
		public TerminableYieldInstruction ChangeImage( Sprite image, float duration, LeanTweenType ease ) {
			return this.ChangeImage( image, duration, false, ease );
		}
		public TerminableYieldInstruction ChangeImage( Sprite image, bool holdPreviousImage, LeanTweenType ease ) {
			return this.ChangeImage( image, 0, holdPreviousImage, ease );
		}

		public virtual TerminableYieldInstruction ChangeImage( Sprite sprite, float duration, bool holdPreviousImage, LeanTweenType ease ) {
			if ( !liveImage ) {
				Debug.Log( "Actor#ChangeImage passing; no image actor!" );
				return TerminableYieldInstruction.Complete;
			}
			// Any crossfade still running is terminated first, so a new request replaces it rather
			// than queuing behind it.
			TerminateRunningCommand();

			if ( sprite == null ) {
				sprite = clearSprite;
			}
			// Requesting the sprite that is already live completes immediately with no fade.
			if ( LiveSprite == sprite ) {
				return TerminableYieldInstruction.Complete;
			}
			// Durations at or below Mathf.Epsilon, negatives included, and any change made while
			// SaveDepot is loading are applied at once, with crossfadeImage cleared.
			if ( duration <= Mathf.Epsilon || SaveDepot.Instance.IsLoading ) {
				LiveSprite = sprite;
				CrossfadeSprite = clearSprite;
				return TerminableYieldInstruction.Complete;
			}

			// Both colours are captured before the tween so that each frame reuses their RGB and
			// only rewrites alpha; the live image's earlier alpha is not kept. The crossfade image
			// starts at alpha 0, so enabling it shows no flash of the new sprite.
			Color liveColor = LiveColor;
			Color crossfadeColor = CrossfadeColor;
			CrossfadeColor = new Color( crossfadeColor.r, crossfadeColor.g, crossfadeColor.b, 0 );
			CrossfadeSprite = sprite;
			crossfadeImage.enabled = true;

			// progress runs from 0 to 1 over the duration. At progress 0.25 the live image is at
			// alpha 0.75 and the new sprite at 0.25. With holdPreviousImage the live image keeps
			// its alpha, and the new sprite only fades in over it.
			return Register( new LeanTweenYieldInstruction( LeanTween.value( gameObject, delegate (float progress) {
				float alpha = 1f - progress;
				if ( !holdPreviousImage ) {
					LiveColor = new Color( liveColor.r, liveColor.g, liveColor.b, alpha );
				}
				CrossfadeColor = new Color( crossfadeColor.r, crossfadeColor.g, crossfadeColor.b, progress );
			}, 0f, 1f, duration ).setOnComplete( delegate () {
				CrossfadeSprite = clearSprite;
				CrossfadeColor = new Color( crossfadeColor.r, crossfadeColor.g, crossfadeColor.b, 0f );
				LiveSprite = sprite;
				LiveColor = new Color( liveColor.r, liveColor.g, liveColor.b, 1 );
			} ).setEase( ease ), true ), true );
		}

		/// <summary>
		/// Uses the legacy Animation component and completes immediately when there is none. The
		/// instruction is not registered, so TerminateRunningCommand and ResetActor do not stop it.
		/// </summary>
		public TerminableYieldInstruction PlayAnimation( string clipName = null, bool scrubToEndOnTerminate = true ) {
			Animation legacyAnimation = this.GetComponent<Animation>();
			if ( !legacyAnimation ) {
				return TerminableYieldInstruction.Complete;
			}
			return new AnimationTerminableInstruction( legacyAnimation, clipName, scrubToEndOnTerminate );
		}

		public string LiveSpriteName {
			get { return LiveSprite.name; }
		}
		protected Sprite LiveSprite {
			get { return liveImage.sprite; }
			set { SetImageSprite( liveImage, value ); }
		}
		protected Color LiveColor {
			get { return liveImage.color; }
			set { SetImageColor( liveImage, value ); }
		}

		protected Sprite CrossfadeSprite {
			get { return crossfadeImage.sprite; }
			set { SetImageSprite( crossfadeImage, value ); }
		}
		protected Color CrossfadeColor {
			get { return crossfadeImage.color; }
			set { SetImageColor( crossfadeImage, value ); }
		}

		public void ResetAnchor( Vector2? anchorMin = null, Vector2? anchorMax = null ) {
			AsyncRectMoveBehaviour.ResetAnchor( anchorMin, anchorMax );
		}

		public void BakeAnchorsIntoDefault( Vector2 startingAnchorMin, Vector2 startingAnchorMax ) {
			AsyncRectMoveBehaviour.BakeAnchorsIntoDefault( startingAnchorMin, startingAnchorMax );
		}

		public TerminableYieldInstruction Fade( float targetOpacity ) {
			return this.Fade( targetOpacity, 0, LeanTweenType.linear );
		}
		public TerminableYieldInstruction Fade( float targetOpacity, float duration ) {
			return this.Fade( targetOpacity, duration, LeanTweenType.linear );
		}
		public virtual TerminableYieldInstruction Fade( float targetOpacity, float duration, LeanTweenType ease ) {
			return AsyncCanvasGroupFadeBehaviour.Fade( targetOpacity, duration, ease );
		}

		public TerminableYieldInstruction Move( Vector2 destination ) {
			return this.Move( destination, 0f, LeanTweenType.linear );
		}
		public TerminableYieldInstruction Move( Vector2 destination, float duration ) {
			return this.Move( destination, duration, LeanTweenType.linear );
		}
		public virtual TerminableYieldInstruction Move( Vector2 destination, float duration, LeanTweenType ease ) {
			return GetComponent<AsyncRectMoveBehaviour>().Move( destination, duration, ease );
		}

		public TerminableYieldInstruction Scale( Vector2 scale ) {
			return this.Scale( scale, 0f, LeanTweenType.linear );
		}
		public TerminableYieldInstruction Scale( Vector2 scale, float duration ) {
			return this.Scale( scale, duration, LeanTweenType.linear );
		}
		public virtual TerminableYieldInstruction Scale( Vector2 scale, float duration, LeanTweenType ease ) {
			return AsyncScaleBehaviour.Scale( scale, duration, ease );
		}

		public virtual TerminableYieldInstruction RotateAdd( Vector3 eulerAngles, float duration, LeanTweenType ease ) {
			return AsyncRotateBehaviour.RotateAdd( eulerAngles, duration, ease );
		}

		public virtual TerminableYieldInstruction RotateTo( Vector3 eulerAngles, float duration, LeanTweenType ease ) {
			return AsyncRotateBehaviour.RotateTo( eulerAngles, duration, ease );
		}

		/// <summary>
		/// The Target properties report where a running tween will end, while Opacity, Position,
		/// Scale2 and Rotation report the current state. Their setters apply instantly and also set
		/// the sibling's target to the same value.
		/// </summary>
		public float TargetOpacity {
			get { return AsyncCanvasGroupFadeBehaviour.TargetOpacity; }
		}

		public float Opacity {
			get { return AsyncCanvasGroupFadeBehaviour.Alpha; }
			set { AsyncCanvasGroupFadeBehaviour.Alpha = value; }
		}

		public Vector2 Position {
			get { return AsyncRectMoveBehaviour.Position; }
			set { AsyncRectMoveBehaviour.Position = value; }
		}

		public Vector2 TargetPosition {
			get { return AsyncRectMoveBehaviour.TargetPosition; }
		}

		public Vector2 Scale2 {
			get { return AsyncScaleBehaviour.Scale2; }
			set { AsyncScaleBehaviour.Scale2 = value; }
		}

		public Vector2 TargetScale2 {
			get { return AsyncScaleBehaviour.TargetScale2; }
		}

		public Vector3 Rotation {
			get { return AsyncRotateBehaviour.Rotation; }
			set { AsyncRotateBehaviour.Rotation = value; }
		}

		public Vector3 TargetRotation {
			get { return AsyncRotateBehaviour.TargetRotation; }
		}

		/// <summary>
		/// Each sibling accessor calls GetComponent on every use instead of caching the result.
		/// </summary>
		public AsyncRotateBehaviour AsyncRotateBehaviour {
			get { return GetComponent<AsyncRotateBehaviour>(); }
		}

		public AsyncCanvasGroupFadeBehaviour AsyncCanvasGroupFadeBehaviour {
			get { return GetComponent<AsyncCanvasGroupFadeBehaviour>(); }
		}

		public AsyncRectMoveBehaviour AsyncRectMoveBehaviour {
			get { return GetComponent<AsyncRectMoveBehaviour>(); }
		}

		public AsyncScaleBehaviour AsyncScaleBehaviour {
			get { return GetComponent<AsyncScaleBehaviour>(); }
		}

		private void SetImageSprite( Image image, Sprite sprite ) {
			image.sprite = sprite;
		}

		private void SetImageColor( Image image, Color color ) {
			image.color = color;
		}
	}
}
