/*
 * Changes an actor's sprite. A hidden actor (target opacity about zero) is not crossfaded: its
 * canvas opacity goes straight to 1 and the new sprite's alpha fades in from zero, or it is set at
 * once when the duration is zero. A null sprite hides the actor instead. While a save loads, the
 * final sprite and colours are set with no animation.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Garbenex
{
    public class GarbenexActor : ZalnoFen.Actor
    {
        [SerializeField] protected UnityEngine.UI.Image decorationImage;

        [SerializeField] protected float defaultDuration = .75f;

        public override ZalnoFen.TerminableYieldInstruction ChangeImage(Sprite sprite, float duration, bool holdPreviousImage, LeanTweenType ease)
        {
            // We don't care how the image changes if we are loading, us changing the image back and forth
            // will just create extra work when we go to deserialize our state.
            if (ZalnoFen.Serialization.SaveDepot.Instance.IsLoading)
            {
                LiveSprite = sprite;
                LiveColor = new Color(1, 1, 1, 1);
                CrossfadeSprite = clearSprite;
                CrossfadeColor = new Color(1, 1, 1, 1);

                // Opacity is forced to 1 only outside play mode; in play mode it is left unchanged
                // here.
                if (!Application.isPlaying)
                {
                    Opacity = 1;
                }

                return ZalnoFen.TerminableYieldInstruction.Complete;
            }

            holdPreviousImage = true;

            if (!sprite)
            {
                return Register(Hide(duration), true);
            }

            // A hidden or fading-out actor has both running commands stopped, so the new sprite is
            // shown from scratch rather than crossfaded from an invisible image.
            if (TargetOpacity <= Mathf.Epsilon)
            {
                TerminateRunningCommand();
                AsyncCanvasGroupFadeBehaviour.TerminateRunningCommand();

                if (duration > 0)
                {
                    CrossfadeSprite = clearSprite;
                    LiveColor = new Color(1, 1, 1, 0);
                    LiveSprite = sprite;
                    WillShow(true);

                    // Canvas opacity jumps to 1 while LiveColor alpha starts at 0, so the visible
                    // fade comes only from the tween on the sprite's alpha; with the default
                    // duration of 0.75 it rises from 0 to 1 over 0.75 seconds.
                    Opacity = 1;
                    // The flag makes DidStartShowing fire once, on the first tween update, rather
                    // than on every frame.
                    bool signaled = false;
                    return Register(new ZalnoFen.LeanTweenYieldInstruction(LeanTween.value(gameObject, (float f) =>
                    {
                        LiveColor = new Color(1, 1, 1, f);
                        if (!signaled)
                        {
                            signaled = true;
                            DidStartShowing(true);
                        }
                    }, 0, 1, duration).setOnStart(() =>
                    {

                    }).setOnComplete(() =>
                    {
                        // Alpha is set to exactly 1 on completion, so the final state is full
                        // opacity whatever the last tween step was.
                        DidShow(true);
                        LiveColor = new Color(1, 1, 1, 1);
                    }), true), true);
                }

                // With zero or negative duration the three hooks run back to back and the final
                // sprite and colours are set in one step.
                WillShow(false);
                Opacity = 1;
                DidStartShowing(false);
                LiveSprite = sprite;
                LiveColor = new Color(1, 1, 1, 1);
                CrossfadeSprite = clearSprite;
                CrossfadeColor = new Color(1, 1, 1, 1);
                DidShow(false);
                return ZalnoFen.TerminableYieldInstruction.Complete;
            }

            // A visible actor is handed to the base implementation with holdPreviousImage already
            // set to true.
            return base.ChangeImage(sprite, duration, holdPreviousImage, ease);
        }

        protected virtual void WillShow(bool animating)
        {
            
        }

        protected virtual void DidStartShowing(bool animating)
        {
            
        }

        protected virtual void DidShow(bool animating)
        {
            
        }

        public override ZalnoFen.TerminableYieldInstruction Fade(float targetOpacity, float duration, LeanTweenType ease)
        {
            return base.Fade(targetOpacity, duration, ease);
        }

        protected virtual ZalnoFen.TerminableYieldInstruction Hide(float duration)
        {
            return Fade(0, duration, LeanTweenType.linear);
        }
    }
}
