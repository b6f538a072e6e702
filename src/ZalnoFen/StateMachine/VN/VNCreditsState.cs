/*
 * Shows a series of credit panes one at a time and then returns to the main menu. Enter activates
 * the object and starts RunCredits on this component, which shows the first pane and then loops
 * over the panes. Each pane is held for holdTime and faded out over paneFadeTime, and then the
 * next pane fades in. OnClick can cut a hold short, but only while the hold loop is running and
 * allowClickToProceed is set.
 */
using System.Collections;
using UnityEngine;

namespace ZalnoFen.StateMachine.VN
{
    public class VNCreditsState : AsyncStateBehaviour
    {
        [SerializeField] protected CanvasGroup[] creditsPanes;

        protected float holdTimer;
        protected bool holding;

        [SerializeField] protected float paneFadeTime = 2f;
        [SerializeField] protected float holdTime = 2f;

        [SerializeField] protected bool allowClickToProceed = true;

        protected override void Awake()
        {
            gameObject.SetActive(false);
            DisableInteraction();
        }

        public override IEnumerator Enter(IAsyncState previousState)
        {
            holdTimer = 0;
            EnableInteraction();
            gameObject.SetActive(true);
            StartCoroutine(RunCredits());
            yield return null;
        }

        public override IEnumerator Exit(IAsyncState newState)
        {
            DisableInteraction();
            // Deactivating the object also stops the RunCredits coroutine, because it was started
            // on this component.
            gameObject.SetActive(false);
            yield return null;
        }

        protected virtual void Start()
        {
        }

        protected virtual IEnumerator RunCredits()
        {
            foreach (CanvasGroup cg in creditsPanes)
            {
                cg.alpha = 0;
            }

            // At least one pane is required. The first pane appears at full alpha with no fade-in;
            // every other pane starts hidden.
            creditsPanes[0].alpha = 1.0f;

            holdTimer = 0;

            int i = 0;
	            
            while (true)
            {
                // The holding flag is true only inside this loop, so clicks during a fade are
                // ignored.
                while (holdTimer < holdTime)
                {
                    holding = true;
                    holdTimer += Time.deltaTime;
                    yield return null;
                }

                holding = false;

                yield return
                    gameObject
                        .StartTween(
                            1f,
                            0f,
                            paneFadeTime,
                            f => creditsPanes[i].alpha = f
                        ).GetEnumerator();

                // With three panes, after pane 2 fades out i becomes 3 and CreditsDone fires, so
                // the last pane fades out before the menu transition.
                i++;
                holdTimer = 0;
                if (i >= creditsPanes.Length)
                {
                    CreditsDone();
                    yield break;
                }
                
                // The lambda captures i itself. It is safe here because i only advances after the
                // fade-out yield has returned.
                yield return
                    gameObject
                        .StartTween(
                            0f,
                            1f,
                            paneFadeTime,
                            f => creditsPanes[i].alpha = f
                        ).GetEnumerator();
               
            }
        }

        protected virtual void CreditsDone()
        {
            VNStateMachine.Instance.TransitionToState(VNStateMachine.Instance.MainMenuState);
        }

        public void OnClick()
        {
            if (holding && allowClickToProceed)
            {
            	// Pushing one second past holdTime makes the hold loop's check fail on its next
            	// pass, whatever the frame's deltaTime.
            	holdTimer = holdTime + 1.0f;
            }
        }

    }
}
