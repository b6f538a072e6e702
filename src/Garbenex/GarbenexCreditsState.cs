/*
 * Scrolls the credits content upward and returns to the main menu when the run is over. Enter
 * picks its fades, background and audio steps by the previous state, and each path starts
 * RunCredits. RunCredits moves the content by a timer and fades the main menu logo once the
 * content passes a threshold. Holding input raises Time.timeScale, and Exit puts it back to 1.
 */
using System.Collections;
using ZalnoFen;
using ZalnoFen.Audio;
using ZalnoFen.StateMachine;
using UnityEngine;
using UnityEngine.UI;

namespace Garbenex
{
    public class GarbenexCreditsState : GarbenexPreMissionState
    {
        public static GarbenexState StateId = GarbenexState.Credits;

        [SerializeField]
        Conductor bgmConductor;

        [SerializeField]
        Conductor droneConductor;

        /// <summary>
        /// This is the main menu state's logo, not the serialized logoImage. Its object must carry
        /// a CanvasGroup for the fade.
        /// </summary>
        UnityEngine.UI.Image MainLogoImage
        {
            get { return GarbenexStateMachine.Instance.MainMenuState.LogoImage; }
        }

        /// <summary>
        /// Reset in Enter so the logo fade fires once per run.
        /// </summary>
        bool startedLogoFade = false;

        [SerializeField]
        Image logoImage;

        /// <summary>
        /// RunCredits uses scaled deltaTime, so with 3 the 7 s run takes about 2.3 s of real time
        /// while input is held.
        /// </summary>
        [SerializeField]
        int timeScaleFactor = 3;

        [SerializeField]
        float runTimeInSeconds = 7f;

        /// <summary>
        /// Compared against the content's anchored Y in RunCredits.
        /// </summary>
        [SerializeField]
        float cueLogoFadeAt = 440;

        public override IEnumerator Enter(IAsyncState lastState)
        {
            ContentY = 0;

            startedLogoFade = false;

            // Coming from loading, it waits 1 s, starts the audio with a 1 s transition, waits
            // another 1 s, and starts the credits. The background then fades in over 1 s.
            if (lastState is GarbenexLoadingState)
            {
                backgrounds.Hide(0);   // No matter what happens in this scene ENSURE we are hidden.

                yield return new WaitForSeconds(1f);
                ApplyBackgroundAudio(1f);
                yield return new WaitForSeconds(1f);

                this.gameObject.SetActive(true);
                this.StartCoroutine(RunCredits());

                yield return ApplyBackgrounds(1);
                EnableInteraction();
            }
            else if (!(lastState is GarbenexMainMenuState))
            {
                yield return ApplyBackgrounds(0.88888f);
                ApplyBackgroundAudio();

                this.gameObject.SetActive(true);
                EnableInteraction();
                this.StartCoroutine(RunCredits());
            }
            else
            {
                ApplyBackgroundAudio();

                this.gameObject.SetActive(true);
                EnableInteraction();
                this.StartCoroutine(RunCredits());
            }
        }

        public override IEnumerator Exit(IAsyncState nextState)
        {
            // Resets the speed-up so it does not carry into the next state.
            Time.timeScale = 1;
            return base.Exit(nextState);
        }

        public override void Update()
        {
            // Set on every frame, so releasing the input goes straight back to normal speed.
            if (InputHeld)
            {
                Time.timeScale = timeScaleFactor;
            }
            else
            {
                Time.timeScale = 1;
            }
        }

        protected override void ApplyBackgroundAudio(float duration)
        {
            // The drone stops at once, while the background music moves to the credits loop over
            // the given duration.
            droneConductor.StopAll(0);

            bgmConductor.TransitionTo("Credits - 1. Loop", duration);
        }

        /// <summary>
        /// Waits one frame before reading sizes. The target is the content height plus the root
        /// height, so the content scrolls fully out. For example, 2000 + 1080 gives 3080, which is
        /// 1540 at 3.5 s of a 7 s run.
        /// </summary>
        protected IEnumerator RunCredits()
        {
            yield return null;

            RectTransform mainImageRectTransform = MainLogoImage.rectTransform;

            Vector2 rectSize = (GarbenexStateMachine.Instance.transform as RectTransform).sizeDelta;
            float rootSizeY = rectSize.y;

            RectTransform contentRect = contentGroup.transform as RectTransform;
            float targetY = contentRect.sizeDelta.y + rootSizeY;

			LTDescr logoFadeDesc = null;

            float timer = 0;
            float currentY;
            while (true)
            {
                timer += Time.deltaTime;

                currentY = Mathf.Lerp(0, targetY, Mathf.Clamp01(timer / runTimeInSeconds));
                ContentY = currentY;

                if (currentY > cueLogoFadeAt &&
                    !startedLogoFade)
                {
                    startedLogoFade = true;
                    // Fades the logo's CanvasGroup alpha from 1 to 0 over 0.5 s, once per run.
                    logoFadeDesc = LeanTween
                        .value(gameObject,
                               f => MainLogoImage.GetComponent<CanvasGroup>().alpha = f,
                               1,
                               0,
                               0.5f)
                        .setEase(LeanTweenType.easeInOutQuad)
                        .setOnComplete(() => logoFadeDesc = null);
                }

                yield return null;

                // The check comes after the yield, so the last frame places the content at targetY
                // before the transition.
                if (timer > runTimeInSeconds)
                {
                    break;
                }    
            }

            GarbenexStateMachine.Instance.TransitionToState(GarbenexStateMachine.Instance.MainMenuState);
        }

        /// <summary>
        /// Moves only the Y of the content's anchored position and keeps its X.
        /// </summary>
        float ContentY
        {
            set
            {
                RectTransform contentRect = contentGroup.transform as RectTransform;
                contentRect.anchoredPosition = new Vector2(contentRect.anchoredPosition.x, value);
            }

            get
            {
                RectTransform contentRect = contentGroup.transform as RectTransform;
                return contentRect.anchoredPosition.y;
            }
        }

        protected override void ApplyBackgroundAudio()
        {
            base.ApplyBackgroundAudio();
        }

        protected override UnityEngine.Coroutine ApplyBackgrounds(float duration)
        {
            // Runs on the backgrounds object and always moves to the "generic" background.
            return backgrounds.StartCoroutine(backgrounds.TransitionToAsync("generic", duration));
        }
    }
}
