/*
 * A Fungus say dialog that hides by lowering its alpha instead of deactivating, and plays its
 * Animation each time it goes from invisible to visible. UpdateAlpha keeps the dialog shown while
 * its writer types and for a short cooldown afterwards.
 */
using UnityEngine;
using ZalnoFen;
using UnityEngine.UI;
using System.Collections;

namespace Garbenex
{
    public class ComputerSayDialog : SayDialog
    {
        bool waitingDeferPlay;
        bool breakDeferPlay;
        bool animationIsRunning;

        Animation animation
        {
            get
            {
                return GetComponent<Animation>();
            }
        }

        /// <summary>
        /// Hiding only sets the target alpha, and UpdateAlpha sets it back to 1 while the writer is
        /// still typing.
        /// </summary>
        public override void SetActive(bool state)
        {
            if (state)
            {
                base.SetActive(state);
            }
            else
            {
                this.targetAlpha = 0f;
            }
        }

        protected override void UpdateAlpha()
        {
            if (GetWriter().IsWriting)
            {
                targetAlpha = 1f;
                fadeCoolDownTimer = 0.1f;
            }
            else if (fadeWhenDone && Mathf.Approximately(fadeCoolDownTimer, 0f))
            {
                targetAlpha = 0f;
            }
            else
            {
                // Counts down the 0.1 second cooldown and clamps it at 0 so the check above can be
                // met. At 60 frames per second, a dialog with fadeWhenDone set hides about six or
                // seven frames after writing stops.
                fadeCoolDownTimer = Mathf.Max(0f, fadeCoolDownTimer - Time.deltaTime);
            }

            // Fade say dialog canvas group
            CanvasGroup canvasGroup = GetCanvasGroup();
            animationIsRunning = animation.isPlaying;
            if (animation.isPlaying || waitingDeferPlay)
            {
                // A hide that arrives during the entry animation stops the animation and hides the
                // dialog at once.
                if (targetAlpha <= Mathf.Epsilon)
                {
                    if (waitingDeferPlay)
                    {
                        breakDeferPlay = true;
                    }
                    else
                    {
                        animation.Stop();
                    }
                    canvasGroup.alpha = targetAlpha;
                }
            }
            else if (canvasGroup.alpha <= Mathf.Epsilon && targetAlpha > Mathf.Epsilon)
            {
                // Resets the background colour and the text alpha before each play, so every play
                // starts from the same values.
                GetComponent<Image>().color = new Color(1, 34 / 255.0f, 0.196078f, 0);
                GetComponentInChildren<Text>().GetComponent<CanvasGroup>().alpha = 0;
                animation.Play();
            }

            // Applied every frame, so alpha jumps straight to the target.
            canvasGroup.alpha = targetAlpha;
        }

        IEnumerator DeferPlay()
        {
            waitingDeferPlay = true;
            yield return false;
            if (!breakDeferPlay) waitingDeferPlay = false;
            breakDeferPlay = false;
        }
    }
}
