using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace ZalnoFen.StateMachine.VN
{
    /// <summary>
    /// State for start of Zalnofen game that shows only card holding our logo. Dismisses after a hold time elapses.
    /// When exiting, will transition into the MainMenuState.
    /// </summary>
    public class TitleCardState : AsyncStateBehaviour
    {
        [SerializeField] private Image logoImage;            // logo image that lies on our title card
        [SerializeField] private bool runInEditor;           // flag that allows title card to run while we are running in the editor

        [SerializeField] private float holdTime = 0.5f;                // time that must elapse before we move on
        [SerializeField] private float fadeTime = 1f;                  // time to fade away from green screen once we move on
        [SerializeField] private float logoImageFadeTime = 0.5f;       // time to fade logo
        /// <summary>
        /// With the defaults and UIAnimationScale 1, the logo fades over 0 to 0.5 s. The card waits
        /// until 1.0 s and is fully faded at 2.0 s.
        /// </summary>
        [SerializeField] private float postLogoFadeHoldTime = .5f;     // hold time after logo is faded, before beginning Green Screen fade

        /// <summary>
        /// Starts hidden and non-interactive; only Enter makes the card visible.
        /// </summary>
        protected override void Awake()
        {
            gameObject.SetActive(false);
            DisableInteraction();
        }

        protected virtual void Start()
        {
        }
        
        /// <inheritdoc />
        public override void Update()
        {
            // TimeInState stays past holdTime for the whole exit fade, so without this guard the
            // transition would be requested again every frame.
            if (!VNStateMachine.Instance.IsTransitioning)
            {
                // Move on once our hold time elapses ...
                if (VNStateMachine.Instance.TimeInState > holdTime ||
                    (Application.isEditor && !runInEditor))                 // ... or if user indicated we should skip in editor
                {
                    // When skipping in the editor, this fires on the first frame no transition is
                    // running.
                    VNStateMachine.Instance.TransitionToState(VNStateMachine.Instance.MainMenuState);
                }
            }
        }
        
        /// <inheritdoc />
        public override IEnumerator Enter(IAsyncState previousState)
        {
            // Enabled before the one-frame wait, while the card is still inactive.
            EnableInteraction();
            // Apply some extra frames of the opening logo before fading in, this way we make sure all our layout has 
            // been set and can avoid a situation where we fade in layout we haven't had a chance to update, such as scrolling
            // off-screen stuff to the side somewhere.
            yield return null;

			// Ok, let's fade in.
            GetComponent<CanvasGroup>().alpha = 1.0f;
            logoImage.color = Color.white;  // in case we are fading out and coming into this state, like a loop
            gameObject.SetActive(true);
        }

        /// <inheritdoc />
        public override IEnumerator Exit(IAsyncState newState)
        {
            DisableInteraction();
            
            // If we are in the editor, just skip the exit animation.
            if (Application.isEditor && !runInEditor)
            {
                // No fade has run on this path, so the CanvasGroup and logo alpha are already at
                // 1.
                gameObject.SetActive(false);
                yield break;
            }
            
            // Fade out the logo ...
            yield return this.StartCoroutines(
                gameObject
                    .StartTween(
                        1f,
                        0f,
                        this.logoImageFadeTime * VNStateMachine.Instance.UIAnimationScale,
                        f => logoImage.color = new Color(1f, 1f, 1f, f))
                    .GetEnumerator(),
                // ... then, after a pause, fade out the title card
                gameObject
                    .StartTween(
                        1f,
                        0f,
                        this.fadeTime * VNStateMachine.Instance.UIAnimationScale,
                        f => GetComponent<CanvasGroup>().alpha = f,
                        (this.postLogoFadeHoldTime + logoImageFadeTime) * VNStateMachine.Instance.UIAnimationScale)
                    .GetEnumerator());
            
            // Give one extra frame for effects that may have started deactivating, like 
            // nested LeanTweens in our effect hierarchy.
            yield return null;
            
            // Once that is done, we can set ourselves inactive, and restore alpha for next time.
            // Note that .gameObject.SetActive() will cancel the tweens, so we need to make sure 
            // this is the last thing we do outside of cleaning up particle effects or whatever.
            gameObject.SetActive(false);
            // The logo colour is not restored here; Enter resets it to opaque white.
            GetComponent<CanvasGroup>().alpha = 1.0f;
        }
    }
}
