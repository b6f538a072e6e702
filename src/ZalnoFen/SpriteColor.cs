using UnityEngine;
using Fungus;

namespace ZalnoFen
{
    /// <summary>
    /// Basic command to "fade" sprite renderers by changing their color, and thus their alpha component.
    ///
    /// Architectural note :: TERRIBLE :: copied straight from the source code (pre-editing!) of the existing FadeCommand
    /// command that ships with Fungus.
    /// </summary>
    [CommandInfo("_ZalnoFen",
                 "Set Sprite Color",
                 "Sets the color value of a sprite render; is useful for fading poses in and out.")]
    public class SpriteColor : LeanTweenCommand
    {
        [Tooltip("Sprite object to be faded")]
        public SpriteRenderer spriteRenderer;

        [Tooltip("Color to fade to")]
        public ColorData _color = new ColorData(Color.white);

        public override void OnEnter()
        {
            if (spriteRenderer == null)
            {
                Debug.LogWarning("No spriteRenderer provided to change color on; continuing ...");
                Continue();
                return;
            }

            // Renderers whose name contains CURTAIN_ always block until done and cannot be ended
            // early, whatever the inspector says.
            if (spriteRenderer.name.Contains("CURTAIN_")) {
                this.waitUntilFinished = true;
                this.allowEarlyTerminate = false;
            }

            var targetColor = _color.Value;
            // Already invisible and staying invisible: set the colour directly and skip the tween
            // and the activation below.
            if (targetColor.a <= 0.0f && spriteRenderer.color.a <= 0.0f) {
                // I swear we early-out in this case
                spriteRenderer.color = targetColor;
                this.Continue();
                return;
            }

            // Re-activated first, because a finished fade to zero alpha deactivates the object.
            spriteRenderer.gameObject.SetActive(true);
            spriteRenderer.enabled = true;

            Run(LeanTween.value(this.gameObject, spriteRenderer.color, targetColor, Duration)
                         .setOnUpdateColor(delegate(Color c) { spriteRenderer.color = c; }),
                delegate {
                spriteRenderer.color = targetColor;
                // A full fade-out hides the object after the final colour is set; the next fade
                // re-activates it.
                if (targetColor.a <= 0.0f) {
                    spriteRenderer.gameObject.SetActive(false);
                }
            });
        }

        public override string GetSummary()
        {
            if (spriteRenderer == null)
            {
                return "Error: No sprite renderer selected";
            }

            return $"{spriteRenderer.name} to {_color.Value} over {Duration} seconds";
        }
    }
}
