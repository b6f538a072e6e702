/*
 * Shows a full-screen overlay and moves a paused Animation clip according to how far its
 * ScrollRect content has scrolled. RunAnimation holds the clip at its first frame, fades the
 * overlay's CanvasGroup in over one second and then the scroll content over another, and only
 * after that accepts input. Each scroll change sets the clip's time from the content's vertical
 * offset. Dismiss cancels pending fades on this object, blocks input and fades the overlay out,
 * clearing Running when it finishes.
 */
using UnityEngine;
using UnityEngine.UI;
using Fungus;

namespace Garbenex
{
    [RequireComponent(typeof(CanvasGroup))]
    [RequireComponent(typeof(Animation))]
    public class AnimationTakeover : MonoBehaviour
    {
        [SerializeField]
        GameObject fakeContent;

        [SerializeField]
        ScrollRect scrollRect;

        [SerializeField]
        CanvasGroup spriteGroup;

        [SerializeField]
        bool debugRunOnStart;

        #region cache
        CanvasGroup canvasGroup;
        Animation animation;
        #endregion

        #region Refs
        RectTransform ContentTransform
        {
            get
            {
                return scrollRect.content;
            }
        }

        CanvasGroup ContentCanvasGroup
        {
            get
            {
                // Looked up on every access, so the scroll content must carry a CanvasGroup;
                // RunAnimation and Awake set its alpha.
                return scrollRect.content.GetComponent<CanvasGroup>();
            }
        }

        RectTransform SpriteGroupTransform
        {
            get
            {
                return spriteGroup.GetComponent<RectTransform>();
            }
        }

        /// <summary>
        /// Looked up by the default clip's name on every access, so Animation.clip must be
        /// assigned.
        /// </summary>
        AnimationState AnimationState
        {
            get
            {
                return Animation[Animation.clip.name];
            }
        }

        /// <summary>
        /// Used as seconds into the clip, so a content offset of 3.5 puts the clip at 3.5 seconds.
        /// </summary>
        float ScrollDistance
        {
            get
            {
                return scrollRect.content.localPosition.y;
            }
        }
        #endregion

        #region Infra
        CanvasGroup CanvasGroup
        {
            get
            {
                return canvasGroup != null ? canvasGroup : (canvasGroup = GetComponent<CanvasGroup>());
            }
        }

        Animation Animation
        {
            get
            {
                return animation != null ? animation : (animation = GetComponent<Animation>());
            }
        }
        #endregion

        public bool Running { get; private set; }
        public bool Presenting { get; private set; }
        public bool Dismissing { get; private set; }

        public void SetComputerText0(string value)
        {
        }

        public void Thaw()
        {
        }

        Vector2 scrollRectPos;
        float scrollDistance;

        public void RunAnimation()
        {
            // Ignored while a run is on screen or still fading in; Running stays true until
            // Dismiss's fade-out completes.
            if (Running || Presenting) return;

            for (int i = 0; i < SayDialog.activeSayDialogs.Count; i++)
            {
                var say = SayDialog.activeSayDialogs[i];
                // Every open say dialog is told to fade once it finishes writing.
                say.FadeWhenDone = true;
            }
            Presenting = true;
            Running = true;

            ContentCanvasGroup.alpha = 0f;
            CanvasGroup.alpha = 0f;
            CanvasGroup.interactable = false;
            CanvasGroup.blocksRaycasts = false;

            // Speed 0 keeps the clip on its first frame, and Play makes the state active so that
            // scrolling can move it by setting its time.
            AnimationState.normalizedTime = 0f;
            AnimationState.speed = 0f;
            Animation.Play();

            // These tweens are attached to this game object so that Dismiss can cancel them. The
            // content fade starts only when the overlay reaches full alpha, so input is enabled
            // about two seconds after the call.
            LeanTween.value(gameObject, (f) =>
            {
                CanvasGroup.alpha = f;
            }, 0f, 1f, 1f)
                .setOnComplete(() =>
            {
                CanvasGroup.alpha = 1f;
                LeanTween.value(gameObject, (f) =>
                {
                    ContentCanvasGroup.alpha = f;
                }, 0f, 1f, 1f)
                    .setOnComplete(() =>
                    {
                        Presenting = false;
                        ContentCanvasGroup.alpha = 1f;
                        CanvasGroup.interactable = true;
                        CanvasGroup.blocksRaycasts = true;
                    });
            });
        }

        public void Dismiss()
        {
            // Allowed while the fade-in is still running; a second call during the fade-out does
            // nothing.
            if (!Running || Dismissing) return;

            Dismissing = true;
            // Cancels a fade-in still running, so its callbacks cannot show the overlay again.
            LeanTween.cancel(gameObject);
            Presenting = false;
            CanvasGroup.interactable = false;
            CanvasGroup.blocksRaycasts = false;
            LeanTween.value(gameObject, (f) =>
            {
                CanvasGroup.alpha = f;
            }, 1f, 0f, 1f)
                .setOnComplete(() =>
            {
                Dismissing = false;
                CanvasGroup.alpha = 0f;
                // Running is cleared last, and that is what allows RunAnimation to start again.
                Running = false;
            });
        }

        protected virtual void Awake()
        {
            Running = false;
            CanvasGroup.alpha = 0f;
            CanvasGroup.interactable = false;
            CanvasGroup.blocksRaycasts = false;

            ContentCanvasGroup.alpha = 1f;

            // probably do not need this since the ContentCanvasGroup hijack is holding
            // everything together. We might need it when the content length is really 
            // long, though.
            fakeContent.gameObject.SetActive(false);

            scrollRect.onValueChanged.AddListener(OnScrollRectValueChanged);
        }

        protected virtual void Start()
        {
            // Runs only in the editor's play mode, so the overlay can be tested without anything
            // else starting it.
            if (Application.isEditor && Application.isPlaying && debugRunOnStart)
            {
                RunAnimation();
            }
        }

        void OnScrollRectValueChanged(Vector2 newPosProbably)
        {
            scrollDistance = this.ScrollDistance;
            scrollRectPos = newPosProbably;

            // Offsets at or below 0, or within one second of the clip's end, leave the time
            // unchanged. For example, with a 10-second clip an offset of 4 sets the time to 4,
            // while an offset of 9.5 is ignored and the last set frame stays.
            if (ScrollDistance > 0f && ScrollDistance < AnimationState.length - 1f)
            {
                AnimationState.time = ScrollDistance;
            }
        }
    }
}
