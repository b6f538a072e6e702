/*
 * Image-based cross-fader over the collected child Images, with the first active child as live.
 * Hide fades it out and deactivates it. TransitionTo fades another owned Image in, moving it to
 * the last sibling so it draws above its siblings, while the old live Image fades to the caller's
 * opacity; no name-based override applies. Async variants are coroutines that poll the returned
 * description once per frame. ExecuteInEditMode also runs the Unity callbacks, including the
 * inherited Awake that may deactivate children, in the editor.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace ZalnoFen
{
  [ExecuteInEditMode]
  public class LegacyImageCharacterActor : ComponentCollection<Image>
  {

    /// <summary>
    /// Wrapper for Hide() as a coroutine.
    /// </summary>
    public IEnumerator HideAsync(float duration = 0f, LeanTweenType fadeOutEase = LeanTweenType.easeInQuad, 
      Action onComplete = null)
    {
      // As an iterator body, Hide is not called until the coroutine's first MoveNext, then the
      // loop waits one frame per check.
      var desc = Hide(duration, fadeOutEase, onComplete);
      while (!desc.IsComplete) yield return null;
    }

    /// <summary>
    /// Makes the only live component fade out and disables if its visibility is below opacity.
    /// </summary>
    /// <param name="duration">Seconds</param>
    public virtual ITransitionDescription Hide(float duration = 0f, LeanTweenType fadeOutEase = LeanTweenType.easeInQuad, Action onComplete = null)
    {

      // With no active child the callback fires synchronously and the shared COMPLETE is returned.
      Image liveSprite = LiveComponent;
      if (!liveSprite)
      {
        if (onComplete != null) onComplete();
        return LeanTweenTransitionDescription.COMPLETE;
      }

      Color liveColor = liveSprite.color;
      Color liveColorZeroAlpha = liveColor;
      liveColorZeroAlpha.a = 0;

      if (duration <= 0)
      {
        // Alpha 0 makes the next TransitionTo start this Image's fade-in from transparent.
        liveSprite.gameObject.SetActive(false);
        liveSprite.color = liveColorZeroAlpha;
        if (onComplete != null) onComplete();
        return LeanTweenTransitionDescription.COMPLETE;
      }
      else
      {
        // setOnUpdateColor pushes each interpolated colour into the Image; completion reapplies
        // the end colour, then deactivates.
        LTDescr tween = LeanTween.value(gameObject, liveColor, liveColorZeroAlpha, duration).setEase(fadeOutEase)
          .setOnUpdateColor((c) => liveSprite.color = c).setOnComplete(() =>
          {
            liveSprite.color = liveColorZeroAlpha;
            liveSprite.gameObject.SetActive(false);
            if (onComplete != null) onComplete();
          });
        return new LeanTweenTransitionDescription(tween);
      }
    }


    /// <summary>
    /// Wrapper for TransitionTo as a coroutine
    /// </summary>
    public virtual IEnumerator TransitionToAsync(string name, float duration = 0f, LeanTweenType fadeInEase = LeanTweenType.easeInQuad, 
      LeanTweenType fadeOutEase = LeanTweenType.easeOutQuad, 
      float outgoingSpriteTargetOpacity = 0, 
      Action onComplete = null)
    {
      // This overload has no yield, so the null and lookup checks throw at the call itself, not
      // when the coroutine runs.
      if (name == null) throw new ArgumentNullException("name");

      Image sr = GetChildByName(name);
      if (sr == null) throw new ArgumentException("No component with name " + name, "name");

      return TransitionToAsync(sr, duration, fadeInEase, fadeOutEase, outgoingSpriteTargetOpacity, onComplete);
    }


    /// <summary>
    /// Wrapper for TransitionTo as a coroutine
    /// </summary>
    public virtual IEnumerator TransitionToAsync(Image renderer, float duration = 0f, LeanTweenType fadeInEase = LeanTweenType.easeInQuad,
      LeanTweenType fadeOutEase = LeanTweenType.easeOutQuad,
      float outgoingSpriteTargetOpacity = 0, Action onComplete = null)
    {
      // Deferred until the first MoveNext, so validation errors from here surface inside the
      // coroutine.
      var desc = TransitionTo(renderer, duration, fadeInEase, fadeOutEase, outgoingSpriteTargetOpacity, onComplete);
      while (!desc.IsComplete) yield return null;
    }


    /// <summary>
    /// Transitions to the component with the given name.
    /// </summary>
    /// <param name="name">Name.</param>
    /// <param name="duration">Seconds.</param>
    /// <param name="onComplete">On complete.</param>
    public virtual ITransitionDescription TransitionTo(string name, float duration = 0f, 
      LeanTweenType fadeInEase = LeanTweenType.easeInQuad,
      LeanTweenType fadeOutEase = LeanTweenType.easeOutQuad,
      float outgoingSpriteTargetOpacity = 0, 
      Action onComplete = null)
    {
      if (name == null) throw new ArgumentNullException("name");

      // Exact, case-sensitive name match over the collection list; no match throws.
      Image sr = GetChildByName(name);
      if (sr == null) throw new ArgumentException("No component with name " + name, "name");

      return TransitionTo(sr, duration, fadeInEase, fadeOutEase, outgoingSpriteTargetOpacity, onComplete);
    }

    /// <param name="duration">Seconds.</param>
    public virtual ITransitionDescription TransitionTo(Image renderer, float duration = 0f, LeanTweenType fadeInEase = LeanTweenType.easeInQuad,
      LeanTweenType fadeOutEase = LeanTweenType.easeOutQuad,
      float outgoingSpriteTargetOpacity = 0, Action onComplete = null)
    {
      if (renderer == null) throw new ArgumentNullException("renderer");
      // Only Images held by reference in the serialized list are accepted.
      if (!OwnsChild(renderer))
      {
        throw new ArgumentException(
          string.Format("{0} doesn't own provided sprite renderer {1}", name, renderer.name),
          "renderer");
      }

      LTDescr outTweener = null;

      Image liveSprite = LiveComponent;

      // RGB comes from the current colour; fades always finish at alpha 1.
      Color targetColor = renderer.color;
      Color targetColorFullAlpha = targetColor;
      targetColorFullAlpha.a = 1f;
      Color targetColorZeroAlpha = targetColor;
      targetColorZeroAlpha.a = 0;

      // If this component is already live, triple check with the rendered that it doesn't need re-activating.
      if (liveSprite == renderer)
      {
        // LiveComponent returns only active objects, so a match means the Image is active; alpha
        // below 1 triggers a fade from its current alpha to 1.
        if (renderer.gameObject.activeSelf && targetColor.a >= 1)
        {
          if (onComplete != null) onComplete();
          return LeanTweenTransitionDescription.COMPLETE;
        }
        else
        {
          renderer.gameObject.SetActive(true);
          if (duration <= 0)
          {
            renderer.color = targetColorFullAlpha;
            if (onComplete != null) onComplete();
            return LeanTweenTransitionDescription.COMPLETE;
          }
          else
          {

            LTDescr tweener = LeanTween.value(gameObject, targetColor, targetColorFullAlpha, duration).setEase(fadeInEase)
              .setOnUpdateColor((c) => renderer.color = c).setOnComplete(() =>
              {
                renderer.color = targetColorFullAlpha;
                if (onComplete != null) onComplete();
              });
            return new LeanTweenTransitionDescription(tweener);
          }
        }
      }

      // The outgoing target is exactly the caller's value, default 0; completion still sets alpha
      // 0 and deactivates.
      if (liveSprite)
      {
        Color liveColor = liveSprite.color;
        Color liveColorTargetOpacity = new Color(liveColor.r, liveColor.g, liveColor.b, outgoingSpriteTargetOpacity);

        Color liveColorZeroOpacity = new Color(liveColor.r, liveColor.g, liveColor.b, 0);

        // A zero duration hides the outgoing Image immediately.
        if (duration <= 0)
        {
          liveSprite.color = liveColorZeroOpacity;
          liveSprite.gameObject.SetActive(false);
        }
        else
        {
          // Starts from the live colour, so with target 1 it stays opaque until completion hides
          // it.
          outTweener = LeanTween.value(gameObject, liveSprite.color, liveColorTargetOpacity, duration).setEase(fadeOutEase)
            .setOnUpdateColor((c) => liveSprite.color = c).setOnComplete(() =>
            {
              liveSprite.color = liveColorZeroOpacity;
              liveSprite.gameObject.SetActive(false);
            });
        }
      }

      //if this is a one shot transition then we are done 
      if (duration <= 0)
      {
        renderer.color = targetColorFullAlpha;
        renderer.gameObject.SetActive(true);
        if (onComplete != null) onComplete();
        return LeanTweenTransitionDescription.COMPLETE;
      }

      // Becoming the last sibling draws this Image over the others in the same parent; the order
      // is not restored on completion.
      renderer.rectTransform.SetAsLastSibling();
      renderer.color = targetColorZeroAlpha;
      renderer.gameObject.SetActive(true);

      LTDescr inTweener = LeanTween.value(gameObject, targetColorZeroAlpha, targetColorFullAlpha, duration).setEase(fadeInEase)
        .setOnUpdateColor((c) => renderer.color = c).setOnComplete(() =>
        {
          renderer.color = targetColorFullAlpha;
          if (onComplete != null) onComplete();
        });
      // The incoming tween is primary; the outgoing one is secondary and null when nothing was
      // live.
      return new LeanTweenTransitionDescription(inTweener, outTweener);
    }

    /// <summary>
    /// Cancels a transition.
    /// </summary>
    /// <param name="desc">The transition to cancel.</param>
    public virtual void CancelTransition(ITransitionDescription desc)
    {
      // A description of any other type throws InvalidCastException.
      var ltdesc = ((LeanTweenTransitionDescription) desc);
      if (!ltdesc.IsComplete)
      {
        // Passing true runs the completion handlers, so colours, active states and onComplete
        // settle as if the fade had finished.
        LeanTween.cancel(ltdesc.primaryTween.id, true);
        if (ltdesc.secondaryTween != null) LeanTween.cancel(ltdesc.secondaryTween.id, true);
        ltdesc.primaryTween = null;
      }
    }
  }
}
