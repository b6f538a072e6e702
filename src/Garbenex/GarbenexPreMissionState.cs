/*
 * Base for pre-mission screens, running a fixed show sequence that subclasses hook into. Enter
 * calls TryPopulate, shows the sidebar and calls WillShow. It applies background audio and visuals
 * when no GarbenexGameScene is present, activates the object and plays the present animation. It
 * then enables input, calls DidShow and finally waits for the background transition. Exit
 * deactivates the object and blocks input at once, and the Animation and sidebar components are
 * found lazily and cached.
 */
using ZalnoFen;
using ZalnoFen.StateMachine;
using ZalnoFen.StateMachine.VN;
using System.Collections;
using UnityEngine;
using UnityEngine.Serialization;

namespace Garbenex {
    public abstract class GarbenexPreMissionState : AsyncStateBehaviour {

        /// <summary>
        /// Clip names looked up in the Animation component unless a subclass overrides
        /// AnimationNamePresent or AnimationNameDismiss.
        /// </summary>
        public const string DEFAULT_ANIMATION_NAME_PRESENT = "Present";
        public const string DEFAULT_ANIMATION_NAME_DISMISS = "Dismiss";
        public const string DEFAULT_DRONE_NAME = "Ship Ambience 1 (Loop)";
        public const string DEFAULT_BGM_NAME = "Joyride - 4. Bass Loop Filtered";

        /// <summary>
        /// FormerlySerializedAs lets values saved under the older field names load into these
        /// fields, and HideInInspector keeps them out of the Inspector.
        /// </summary>
        [HideInInspector]
        [SerializeField, FormerlySerializedAs("bgmSource")]
        protected AudioSource bgmSourceOLD;
        [HideInInspector]
        [SerializeField, FormerlySerializedAs("droneSource")]
        protected AudioSource droneSourceOLD;

        [SerializeField]
        protected LegacyImageCharacterActor backgrounds;
        [SerializeField]
        protected CanvasGroup contentGroup;

        Animation animation;
        GarbenexSidebarBehaviour sidebar;

        /// <summary>
        /// Cached after the first lookup; Unity's null test makes it look again while the component
        /// is missing or destroyed.
        /// </summary>
        protected Animation Animation {
            get {
                return animation ? animation : animation = GetComponent<Animation>();
            }
        }

        /// <summary>
        /// True only with an Animation component, a non-empty dismiss name and a clip of that name
        /// on the component.
        /// </summary>
        protected bool HasDismissAnimation {
            get {
                return Animation && !string.IsNullOrEmpty(AnimationNameDismiss) && Animation.GetClip(AnimationNameDismiss) != null;
            }
        }

        protected bool HasPresentAnimation {
            get {
                return PresentClip != null;
            }
        }

        protected AnimationClip DismissClip {
            get {
                return Animation && !string.IsNullOrEmpty(AnimationNameDismiss) ? Animation.GetClip(AnimationNameDismiss) : null;
            }
        }

        protected AnimationState DismissState {
            get {
                return Animation ? Animation[AnimationNameDismiss] : null;
            }
        }

        protected AnimationClip PresentClip {
            get {
                return Animation && !string.IsNullOrEmpty(AnimationNamePresent) ? Animation.GetClip(AnimationNamePresent) : null;
            }
        }

        protected AnimationState PresentState {
            get {
                return Animation ? Animation[AnimationNamePresent] : null;
            }
        }

        protected virtual string AnimationNameDismiss {
            get {
                return DEFAULT_ANIMATION_NAME_DISMISS;
            }
        }

        protected virtual string AnimationNamePresent {
            get {
                return DEFAULT_ANIMATION_NAME_PRESENT;
            }
        }

        protected GarbenexSidebarBehaviour Sidebar {
            get {
                return sidebar ? sidebar : sidebar = GetComponentInChildren<GarbenexSidebarBehaviour>();
            }
        }

        protected CanvasGroup SidebarGroup {
            get {
                return Sidebar.GetComponent<CanvasGroup>();
            }
        }

        /// <summary>
        /// Stops anything the Animation component started on its own, so the present clip only
        /// plays from Enter.
        /// </summary>
        protected override void Awake() {
            base.Awake();
            if(Animation) {
                Animation.Stop();
            }
        }

        public override IEnumerator Enter(IAsyncState lastState) {
            TryPopulate();

            if(Sidebar){
                Sidebar.SetVisibility(true);
            }

            WillShow();

            Coroutine backgroundContinuation = null;
            // Background audio and visuals are only applied here when no game scene instance
            // exists; otherwise backgroundContinuation stays null.
            if(!GarbenexGameScene.Instance) {
                ApplyBackgroundAudio();
                backgroundContinuation = ApplyBackgrounds();
            }

            gameObject.SetActive(true);

            if(HasPresentAnimation) {
                var overrider = GetComponent<PerCharacterUIOverrideBehaviour>();
                // With per-character overrides suppressed, the present state is jumped to
                // normalizedTime 1, its end, so the screen shows its final pose without waiting.
                // Otherwise the present clip plays and the coroutine waits frame by frame until it
                // stops.
                if(overrider && overrider.SuppressPerCharacterOverrides) {
                    Animation.Play();
                    PresentState.normalizedTime = 1.0F;
                } else {
                    Animation.clip = PresentClip;
                    Animation.Play();
                    // Uses the cached field, which HasPresentAnimation has already filled through
                    // the Animation property.
                    while(animation.isPlaying){
                        yield return null;
                    }
                }
            }

            // Interaction is enabled only after the present animation has finished, so it stays
            // disabled while the clip plays.
            EnableInteraction();
            DidShow();

            // Waits for the background transition after the screen is usable; a null continuation
            // just waits one frame.
            yield return backgroundContinuation;
        }

        protected virtual void WillShow() {
        }

        protected virtual void DidShow() {
        }

        protected virtual void TryPopulate() {
        }

        /// <summary>
        /// Started on the state machine rather than on this object, so the hide keeps running after
        /// Exit deactivates this object.
        /// </summary>
        protected virtual Coroutine DismissBackgrounds(float duration) {
            return GarbenexStateMachine.Instance.StartCoroutine(
                backgrounds.HideAsync(
                    duration,
                    LeanTweenType.easeInQuad
                )
            );
        }

        protected virtual Coroutine ApplyBackgrounds() {
            return ApplyBackgrounds(0.1F);
        }

        /// <summary>
        /// Chooses a background key from the stored character. With no store, no character, or any
        /// character other than the three handled, the generic background is used. Each transition
        /// eases in and out over duration seconds, 0.1 by default.
        /// </summary>
        protected virtual Coroutine ApplyBackgrounds(float duration) {
            if(GarbenexLuaStore.Instance && GarbenexLuaStore.Instance.GetCharacter() != GarbenexCharacter.NONE) {
                var character = GarbenexLuaStore.Instance.GetCharacter();
                if(character == GarbenexCharacter.Saturn) {
                    return backgrounds.StartCoroutine(backgrounds.TransitionToAsync(
                        "saturn_bg",
                        duration,
                        LeanTweenType.easeInQuad,
                        LeanTweenType.easeOutQuad
                    ));
                } else if(character == GarbenexCharacter.LunaTerra) {
                    return backgrounds.StartCoroutine(backgrounds.TransitionToAsync(
                        "luna-terra_bg",
                        duration,
                        LeanTweenType.easeInQuad,
                        LeanTweenType.easeOutQuad
                    ));
                } else if(character == GarbenexCharacter.Pluto) {
                    return backgrounds.StartCoroutine(backgrounds.TransitionToAsync(
                        "pluto_bg",
                        duration,
                        LeanTweenType.easeInQuad,
                        LeanTweenType.easeOutQuad
                    ));
                }
            }
            return backgrounds.StartCoroutine(backgrounds.TransitionToAsync(
                "generic",
                duration,
                LeanTweenType.easeInQuad,
                LeanTweenType.easeOutQuad
            ));
        }

        /// <summary>
        /// Finishes at once; no dismiss animation or background hide is run here.
        /// </summary>
        public override IEnumerator Exit(IAsyncState nextState) {
            gameObject.SetActive(false);
            DisableInteraction();
            yield break;
        }

        /// <summary>
        /// Both interaction overrides keep InputBlocked in step with the base interaction state,
        /// setting it before the base call.
        /// </summary>
        protected override void DisableInteraction() {
            InputBlocked = true;
            base.DisableInteraction();
        }

        protected override void EnableInteraction() {
            InputBlocked = false;
            base.EnableInteraction();
        }

        /// <summary>
        /// Default fade of 0.5 seconds; the base overload with a duration does nothing, so only
        /// subclasses that override it produce audio.
        /// </summary>
        protected virtual void ApplyBackgroundAudio() {
            ApplyBackgroundAudio(0.5F);
        }

        protected virtual void ApplyBackgroundAudio(float duration) {
        }

        /// <summary>
        /// Plays the named clip on the Animation found on the given component's object, rewinds it
        /// to the start and returns the clip length in seconds, so a caller can wait that long.
        /// </summary>
        protected float PlayAndGetTime(Component animationOrSibling, string animationName) {
            var animation = animationOrSibling.GetComponent<Animation>();
            animation.Play(animationName);
            animation[animationName].time = 0.0F;
            return animation[animationName].length;
        }
    }
}
