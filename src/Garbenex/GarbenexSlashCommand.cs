/*
 * Flowchart command that plays a white slash over an Image through a Gradient2 effect. The first
 * pass makes it appear and the second makes it vanish. Start hides the image at play time. OnEnter
 * runs a coroutine that tweens the gradient offset from -1 to 1 twice, each pass taking runtime
 * seconds, then hides the image again. Continue is called either right away or at the end of the
 * coroutine, depending on waitUntilFinished.
 */
using System.Collections;
using Fungus;
using ZalnoFen;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

namespace Garbenex
{

  /// <summary>
  /// This command is kind of pointless. Its simple function:
  /// Slash in one direction with that fun shape.
  /// </summary>
  [CommandInfo("GARBENEX", 
               "Slash Left to Right", 
               "A slash from left to right.")]
  [AddComponentMenu("")]
  [ExecuteInEditMode]
  public class GarbenexSlashCommand : DiscreteCommand
  {
    // so we can add slashes in FLOW CHART.OBJECTS children
    [SerializeField]
    private Gradient2 target;

    [Tooltip("Wait until the yield instruction has finished before executing the next command")]
    public bool waitUntilFinished = true;

    // how long each animation will take to complete (so total runtime is 2x)
    [Tooltip("How long each animation takes to come in")]
    [SerializeField]
    private float runtime = 0.333f;

    /// <summary>
    /// Opaque white everywhere; it is set in Start as the idle effect while the image alpha is
    /// zero.
    /// </summary>
    private static Gradient _fullWhite = new Gradient()
    {
        colorKeys = new GradientColorKey[]
        {
            new GradientColorKey(new Color(1.0f, 1.0f, 1.0f, 1.0f), 0.0f),
            new GradientColorKey(new Color(1.0f, 1.0f, 1.0f, 1.0f), 1.0f)
        },
        alphaKeys = new GradientAlphaKey[]
        {
            new GradientAlphaKey(1.0f, 0.0f),
            new GradientAlphaKey(1.0f, 1.0f)
        }
    };

    /// <summary>
    /// Alpha goes from 1 at the start to 0 at the end; the out gradient below reverses it.
    /// </summary>
    private Gradient _inGradientL2R = new Gradient()
    {
        colorKeys = new GradientColorKey[]
        {
            new GradientColorKey(new Color(1.0f, 1.0f, 1.0f, 1.0f), 0.0f),
            new GradientColorKey(new Color(1.0f, 1.0f, 1.0f, 1.0f), 1.0f)
        },
        alphaKeys = new GradientAlphaKey[]
        {
            new GradientAlphaKey(1.0f, 0.0f),
            new GradientAlphaKey(0.0f, 1.0f)
        }
    };
    private Gradient _outGradientL2R = new Gradient()
    {
        colorKeys = new GradientColorKey[]
        {
            new GradientColorKey(new Color(1.0f, 1.0f, 1.0f, 1.0f), 0.0f),
            new GradientColorKey(new Color(1.0f, 1.0f, 1.0f, 1.0f), 1.0f)
        },
        alphaKeys = new GradientAlphaKey[]
        {
            new GradientAlphaKey(0.0f, 0.0f),
            new GradientAlphaKey(1.0f, 1.0f)
        }
    };

    protected virtual void Start ()
    {
      // Skipped in edit mode, where this component also runs, so the saved image color is left as
      // authored.
      if (Application.isPlaying && (target)) {
        target.EffectGradient = _fullWhite;
        Image image = target.GetComponent<Image>();
        image.color = new Color(1f, 1f, 1f, 0f);
      }
    }

    public override void OnEnter ()
    {
      if (!target) {
        Debug.LogWarning("No Gradient2 target found; bailing!");
        Continue();
        return;
      }

      StartCoroutine(RunThis());
      // When not waiting, the flowchart moves on while the coroutine keeps running on this
      // component.
      if (!waitUntilFinished) {
        Continue();
      }
    }

    IEnumerator RunThis() {
      Image image = target.GetComponent<Image>();
      
      // Each pass starts with the offset at -1 and swaps in its gradient first. The image becomes
      // visible only once the in gradient is set.
      target.Offset = -1f;
      target.EffectGradient = _inGradientL2R;
      image.color = new Color(1f, 1f, 1f, 1f);

      yield return null;

      // first pass (fully appears)
      yield return new LeanTweenYieldInstruction(
          LeanTween.value(gameObject, 
                          (float f) => { target.Offset = f; }, 
                          -1f, 1f, runtime), 
          true);

      yield return null;
      // switch target to invisible
      target.Offset = -1f;
      target.EffectGradient = _outGradientL2R;

      // Second pass over the same -1 to 1 range, so at the default 0.333 the whole slash takes
      // about 0.666 seconds plus the yielded frames.
      yield return new LeanTweenYieldInstruction(
          LeanTween.value(gameObject,
                          (float f) => { target.Offset = f; },
                          -1f, 1f, runtime),
          true);

      image.color = new Color(1f, 1f, 1f, 0f);

      // Only the waiting case continues here, because the other case already continued in OnEnter.
      if (waitUntilFinished) {
        Continue();
      }
      yield break;
    }

    public override Color GetButtonColor() { return new Color32(126, 0, 0, 255); }
  }
}
