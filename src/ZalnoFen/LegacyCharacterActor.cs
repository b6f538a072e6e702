/*
 * Cross-fades between the child SpriteRenderers held in the base collection, treating the first
 * active one as live. Hide fades the live sprite out and deactivates it. TransitionTo fades an
 * owned renderer in while fading the previous live sprite toward a target opacity, then hides that
 * sprite. Each call returns a description that CancelTransition can stop. A duration of zero or
 * less applies the end state at once and returns the shared COMPLETE description. Every tween is a
 * LeanTween value tween tied to this GameObject.
 */
using System;
using UnityEngine;

namespace ZalnoFen
{

  public class LegacyCharacterActor : ComponentCollection<SpriteRenderer>
  {

    /// <summary>
    /// Makes the only live component fade out and disables if its visibility is below opacity.
    /// </summary>
    /// <param name="duration">Seconds</param>
    public virtual ITransitionDescription Hide(float duration = 0f, LeanTweenType fadeOutEase = LeanTweenType.easeInQuad, Action onComplete = null)
    {

      // LiveComponent returns the first listed component whose GameObject is activeSelf. With none
      // active there is nothing to fade, so the callback runs synchronously.
      SpriteRenderer liveSprite = LiveComponent;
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
        // Storing zero alpha means a later TransitionTo, which reads the renderer's current
        // colour, starts this sprite's fade-in from transparent.
        liveSprite.gameObject.SetActive(false);
        liveSprite.color = liveColorZeroAlpha;
        if (onComplete != null) onComplete();
        return LeanTweenTransitionDescription.COMPLETE;
      }
      else
      {
        // Interpolates the whole colour to the same RGB at alpha 0. The completion handler
        // reapplies that end colour before deactivating, so the final state does not depend on the
        // last eased frame.
        LTDescr tween = LeanTween.value(gameObject, (c) => liveSprite.color = c, liveColor, liveColorZeroAlpha, duration)
          .setEase(fadeOutEase)
          .setOnComplete(() =>
          {
            liveSprite.color = liveColorZeroAlpha;
            liveSprite.gameObject.SetActive(false);
            if (onComplete != null) onComplete();
          });
        return new LeanTweenTransitionDescription(tween);
      }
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
      // Resolves the name with an exact, case-sensitive Equals over the collection list and throws
      // if nothing matches, then defers to the renderer overload.
      if (name == null) throw new ArgumentNullException("name");

      SpriteRenderer sr = GetChildByName(name);
      if (sr == null) throw new ArgumentException("No component with name " + name, "name");

      return TransitionTo(sr, duration, fadeInEase, fadeOutEase, outgoingSpriteTargetOpacity, onComplete);
    }

    /// <param name="duration">Seconds.</param>
    public virtual ITransitionDescription TransitionTo(SpriteRenderer renderer, 
      float duration = 0f, 
      LeanTweenType fadeInEase = LeanTweenType.easeInQuad,
      LeanTweenType fadeOutEase = LeanTweenType.easeOutQuad,
      float outgoingSpriteTargetOpacity = 0, Action onComplete = null)
    {
      if (renderer == null) throw new ArgumentNullException("renderer");
      // OwnsChild tests reference membership in the serialized list, so a child transform that was
      // never collected is rejected.
      if (!OwnsChild(renderer))
      {
        throw new ArgumentException(
          string.Format("{0} doesn't own provided sprite renderer {1}", name, renderer.name),
          "renderer");
      }

      LTDescr outTweener = null;

      SpriteRenderer liveSprite = LiveComponent;

      // The renderer's current colour supplies the RGB; fades always end at alpha 1.
      Color targetColor = renderer.color;
      Color targetColorFullAlpha = targetColor;
      targetColorFullAlpha.a = 1f;
      Color targetColorZeroAlpha = targetColor;
      targetColorZeroAlpha.a = 0;

      // Splits on '-', e.g. "BG-forest" gives ["BG","forest"]; a name without '-' gives one
      // element, so index 0 always exists.
      string[] splitName = renderer.name.Split(SplitCharacter);

      //if my name is BG or CG, the one I am replacing stays opaque while I fade in. cheap fix to bitmap image flickers
      if (splitName[0] == "BG" || splitName[0] == "CG")
      {
        // Overrides the caller's value; the outgoing sprite is still set to alpha 0 and
        // deactivated when its tween completes.
        outgoingSpriteTargetOpacity = 1.0f;
      }

      // If this component is already live, triple check with the rendered that it doesn't need re-activating.
      if (liveSprite == renderer)
      {
        // LiveComponent only returns active objects, so here the renderer is active; an alpha
        // below 1 sends it to the re-fade branch, e.g. 0.4 rising to 1 over the duration, with no
        // outgoing sprite.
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
            LTDescr tweener = LeanTween.value(gameObject, (c) => renderer.color = c, targetColor, targetColorFullAlpha, duration)
              .setEase(fadeInEase)
              .setOnComplete(() =>
              {
                renderer.color = targetColorFullAlpha;
                if (onComplete != null) onComplete();
              });
            return new LeanTweenTransitionDescription(tweener);
          }
        }
      }

      // A different sprite is live and must be faded out; the name rules below can raise its
      // target opacity to 1.
      if (liveSprite)
      {
        //Set outgoing spark target opacity to 100% if character is being replaced
        string[] liveSplitName = liveSprite.name.Split(SplitCharacter);
        // Opacity becomes 1 when both names have exactly two parts ("hero-happy" to "guard-sad"),
        // or when both have more and the first two parts match ("hero-coat-happy" to
        // "hero-coat-sad"). Names with fewer than two parts keep the earlier value.
        if(liveSplitName.Length >= 2 && splitName.Length >= 2)
        {
            if(liveSplitName.Length == 2 && splitName.Length == 2)
            {
              outgoingSpriteTargetOpacity = 1.0f;
            }
            else if(splitName[0] == liveSplitName[0] && splitName[1] == liveSplitName[1])
            {
              outgoingSpriteTargetOpacity = 1.0f;
            }
        }

        Color liveColor = liveSprite.color;
        // The tween lerps from the live colour to this one by an eased f from 0 to 1. Target 0
        // fades out and target 1 stays opaque; either way completion sets alpha 0 and deactivates.
        Color liveColorTargetOpacity = new Color (liveColor.r, liveColor.g, liveColor.b, outgoingSpriteTargetOpacity);

        Color liveColorZeroOpacity = new Color(liveColor.r, liveColor.g, liveColor.b, 0f);

        // Without a duration the outgoing sprite is hidden at once, whatever its target opacity.
        if (duration <= 0)
        {
          liveSprite.color = liveColorZeroOpacity;
          liveSprite.gameObject.SetActive(false);
        }
        else
        {
          outTweener = LeanTween.value(gameObject, (f) => liveSprite.color = Color.Lerp(liveColor, liveColorTargetOpacity, f),
            0f, 1f, duration).setEase(fadeOutEase).setOnComplete(() =>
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

      // Order 1 draws the incoming sprite above sprites at order 0 during the fade; completion
      // returns it to 0.
      renderer.sortingOrder = 1;
      renderer.color = targetColorZeroAlpha;
      renderer.gameObject.SetActive(true);
      LTDescr inTweener = LeanTween.value(gameObject, (c) => renderer.color = c, targetColorZeroAlpha, targetColorFullAlpha, duration)
        .setEase(fadeInEase)
        .setOnComplete(() =>
        {
          renderer.color = targetColorFullAlpha;
          renderer.sortingOrder = 0;
          if (onComplete != null) onComplete();
        });
      // The incoming tween is primary and the outgoing tween secondary; the secondary is null when
      // nothing else was live.
      return new LeanTweenTransitionDescription(inTweener, outTweener);
    }

    /// <summary>
    /// Separator for the name-part rules in TransitionTo.
    /// </summary>
    private static readonly char[] SplitCharacter = {'-'};

    /// <summary>
    /// Cancels a transition.
    /// </summary>
    /// <param name="desc">The transition to cancel.</param>
    public virtual void CancelTransition(ITransitionDescription desc)
    {
      // Any other ITransitionDescription implementation throws InvalidCastException here.
      var ltdesc = ((LeanTweenTransitionDescription)desc);
      if (!ltdesc.IsComplete)
      {
        // The true argument makes LeanTween run each tween's completion handler, so final colours,
        // active states and onComplete still apply.
        LeanTween.cancel(ltdesc.primaryTween.id, true);
        if (ltdesc.secondaryTween != null) LeanTween.cancel(ltdesc.secondaryTween.id, true);
        ltdesc.primaryTween = null;
      }
    }
  }
}
