/*
 * Plays a character-specific startup animation and then asks the state machine for the boot
 * sequence. Enter picks the Luna-Terra, Pluto or Saturn root from the character stored in the Lua
 * store and starts that root's animation frozen at speed 0. The animation is released only after
 * the previous state has exited. Update polls the animation while this state is current and
 * settled. Once the animation stops, WaitAndDump waits waitTime and calls HeadToBootSequence. The
 * waitingForTransition flag keeps that from being started twice per visit.
 */
using System;
using System.Collections;
using UnityEngine;
using ZalnoFen;
using ZalnoFen.UI;

namespace Garbenex {

    [RequireComponent(typeof(AudioSource))]public class GarbenexBootSplashState : GarbenexPreMissionState {

        public static GarbenexState StateId = GarbenexState.BootSplash;

        /// <summary>
        /// Pause, in seconds, between the splash animation ending and the boot sequence request.
        /// </summary>
        [SerializeField] private float waitTime = 0.5f;

        [SerializeField] private GameObject ltRoot;
        [SerializeField] private GameObject plutoRoot;
        [SerializeField] private GameObject saturnRoot;

        [SerializeField] private AudioClip sfx02;
        [SerializeField] private AudioClip sfx03;
        [SerializeField] private AudioClip sfx04;
        [SerializeField] private AudioClip sfx19;
        [SerializeField] private AudioClip sfx22;

        private Animation runningAnimation;
        /// <summary>
        /// Holds the last isPlaying value read by Update.
        /// </summary>
        private bool animIsPlaying = false;

        /// <summary>
        /// Set by WaitAndDump so later frames don't start another one while it waits. Enter clears
        /// it for each new visit.
        /// </summary>
        private bool waitingForTransition = false;

        /// <summary>
        /// Clip in runningAnimation whose speed Enter first freezes and then releases. It is set
        /// together with runningAnimation by the Apply methods.
        /// </summary>
        private string clipName;

        private AudioSource audioSource;

        /// <summary>
        /// Fetches the AudioSource on first use and caches it in the field.
        /// </summary>
        private AudioSource AudioSource => audioSource ? audioSource : (audioSource = GetComponent<AudioSource>());

        protected override void Awake() {
            base.Awake();
        }

        public override void Update() {
            if (GarbenexStateMachine.Instance.State == this && !GarbenexStateMachine.Instance.IsTransitioning) {
                // runningAnimation stays unset until Enter has picked a character, so earlier
                // frames do nothing here.
                if (runningAnimation && !waitingForTransition) {
                    animIsPlaying = runningAnimation.isPlaying;
                    if (!animIsPlaying) {
                        StartCoroutine(WaitAndDump());
                    }
                }
            }
        }

        private IEnumerator WaitAndDump() {
            waitingForTransition = true;
            yield return new WaitForSeconds(waitTime);
            GarbenexStateMachine.Instance.HeadToBootSequence();
        }

        public override IEnumerator Enter(ZalnoFen.StateMachine.IAsyncState lastState) {
            
            waitingForTransition = false;

            ApplyBackgroundAudio(0.5f);

            yield return new WaitForSeconds(0.5f);
            // Zero is passed as the ApplyBackgrounds duration.
            yield return ApplyBackgrounds(0.0f);

            // LunaTerra is checked first, then Pluto, then Saturn. With none of these set, Enter
            // throws and the splash never shows.
            if (GarbenexLuaStore.Instance.CharacterIsLunaTerra) {
                ApplyLT();
            } else if (GarbenexLuaStore.Instance.CharacterIsPluto) {
                ApplyPluto();
            } else if (GarbenexLuaStore.Instance.CharacterIsSaturn) {
                ApplySaturn();
            } else {
                throw new Exception($"No character selected; failing boot splash");
            }

            gameObject.SetActive(true);
            EnableInteraction();

            // Playing at speed 0 shows the clip's first frame without advancing it, so the splash
            // stays still while the previous state exits.
            runningAnimation[clipName].speed = 0.0f;
            runningAnimation.Play();

            yield return GarbenexStateMachine.Instance.WaitForLastStateExit();
            yield return new WaitForSeconds(0.25f);
            
            // Only now does the animation advance. Update sees it stop from that point on.
            runningAnimation[clipName].speed = 1.0f;
        }

        /// <summary>
        /// Fades to black only when heading to the loading state. The object is deactivated and
        /// input disabled on every exit.
        /// </summary>
        public override IEnumerator Exit(ZalnoFen.StateMachine.IAsyncState nextState) {
            if (nextState is GarbenexLoadingState) {
                yield return GarbenexStateMachine.Instance.FadeToBlackTransition.RunIn(0.75f).GetEnumerator();
            }

            gameObject.SetActive(false);
            DisableInteraction();
        }

        /// <summary>
        /// Each Apply method activates one root and deactivates the other two. It then takes the
        /// first Animation found in that root's children and sets the clip name Enter uses with it.
        /// </summary>
        public void ApplyLT() {
            ltRoot.SetActive(true);
            plutoRoot.SetActive(false);
            saturnRoot.SetActive(false);
            runningAnimation = ltRoot.GetComponentInChildren<Animation>();
            clipName = "BootSplashStartupLT";
        }

        public void ApplyPluto() {
            ltRoot.SetActive(false);
            plutoRoot.SetActive(true);
            saturnRoot.SetActive(false);
            runningAnimation = plutoRoot.GetComponentInChildren<Animation>();
            clipName = "BootSplashStartupPluto";
        }

        public void ApplySaturn() {
            ltRoot.SetActive(false);
            plutoRoot.SetActive(false);
            saturnRoot.SetActive(true);
            runningAnimation = saturnRoot.GetComponentInChildren<Animation>();
            clipName = "BootSplashStartupSaturn";
        }

        /// <summary>
        /// Forwards the index to UIAudioController.Instance.Play unchanged.
        /// </summary>
        public void PlaySFX(int index) {
            UIAudioController.Instance.Play(index);
        }

        /// <summary>
        /// Empty override: the ApplyBackgroundAudio call in Enter does nothing for this state.
        /// </summary>
        protected override void ApplyBackgroundAudio(float duration) {
        }
    }
}
