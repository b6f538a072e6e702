using System.Collections;
using UnityEngine;

namespace Garbenex {
    /// <summary>
    /// Full-screen black overlay. RunIn fades to black and RunOut lifts it; both start at once and
    /// return a fade to wait on through GetEnumerator. A duration of 0 snaps. The fade runs on
    /// unscaled time, so a paused or sped-up clock does not change it. A new fade takes over from
    /// one still running, whose waiters are then released.
    /// </summary>
    [RequireComponent(typeof(CanvasGroup))]
    public class FadeToBlackTransition : MonoBehaviour {
        public class Fade {
            public bool IsDone { get; internal set; }

            public IEnumerator GetEnumerator() {
                while (!IsDone) {
                    yield return null;
                }
            }
        }

        private CanvasGroup canvasGroup;
        private Fade running;
        private float from;
        private float to;
        private float duration;
        private float elapsed;

        private CanvasGroup CanvasGroup {
            get { return canvasGroup ? canvasGroup : (canvasGroup = GetComponent<CanvasGroup>()); }
        }

        /// <summary>
        /// True while the overlay is fully black, including the moment a fade-out starts.
        /// </summary>
        public bool IsIn {
            get { return Alpha >= 1.0f; }
        }

        public bool RunningOutTransition {
            get { return running != null && to <= 0.0f; }
        }

        public float Alpha {
            get { return CanvasGroup.alpha; }
            private set {
                CanvasGroup.alpha = value;
                CanvasGroup.blocksRaycasts = value > 0.0f;
                CanvasGroup.interactable = false;
            }
        }

        /// <summary>
        /// The overlay starts clear; the first screen, the title card, is shown without it.
        /// </summary>
        protected virtual void Awake() {
            Alpha = 0.0f;
        }

        public Fade RunIn(float duration = 0.75f) {
            return Run(1.0f, duration);
        }

        public Fade RunOut(float duration = 0.75f) {
            return Run(0.0f, duration);
        }

        private Fade Run(float target, float duration) {
            if (running != null) {
                running.IsDone = true;
                running = null;
            }

            var fade = new Fade();
            // Snaps when there is nothing to fade, or when no Update would ever finish the fade.
            if (duration <= 0.0f || Mathf.Approximately(Alpha, target) || !isActiveAndEnabled) {
                Alpha = target;
                fade.IsDone = true;
                return fade;
            }

            from = Alpha;
            to = target;
            this.duration = duration * Mathf.Abs(target - from);
            elapsed = 0.0f;
            running = fade;
            return fade;
        }

        protected virtual void Update() {
            if (running == null) {
                return;
            }
            elapsed += Time.unscaledDeltaTime;
            var t = Mathf.Clamp01(elapsed / duration);
            Alpha = Mathf.Lerp(from, to, t);
            if (t >= 1.0f) {
                var done = running;
                running = null;
                done.IsDone = true;
            }
        }

        protected virtual void OnDisable() {
            // A fade cannot run on a disabled overlay, so it ends where it was headed.
            if (running != null) {
                Alpha = to;
                var done = running;
                running = null;
                done.IsDone = true;
            }
        }
    }
}
