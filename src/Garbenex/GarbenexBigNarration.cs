/*
 * Shows narration line by line in a fixed set of Text slots, each with its own fader, inside a
 * block that also fades as a whole. ShowNextText logs each line, writes it into the next slot and
 * fades that slot in. When every slot is full, it fades them all out and reuses the first slot.
 * PageBreak and Dismiss reset the index to the first slot while fading the slots or the whole
 * block.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using ZalnoFen;

namespace Garbenex
{
    [ExecuteInEditMode]
    [RequireComponent(typeof(AsyncCanvasGroupFadeBehaviour))]
    public class GarbenexBigNarration : MonoBehaviour
    {
        [SerializeField]
        Text[] allTexts;

        [SerializeField]
        bool defaultNarrationBlock;
        
        int activeIdx;
        static GarbenexBigNarration defaultBlock;
        public static GarbenexBigNarration DefaultBlock
        {
            get
            {
                // Unity's object test treats a destroyed block as missing and searches again. When
                // no block is flagged, the result stays null and every read searches again.
                return defaultBlock
                    ? defaultBlock
                    : (defaultBlock = FindObjectsOfType<GarbenexBigNarration>().FirstOrDefault(n => n.defaultNarrationBlock));
            }
            private set { defaultBlock = value; }
        }

        protected virtual void Awake()
        {
            // If several blocks are flagged, the last one to wake is kept.
            if (defaultNarrationBlock) DefaultBlock = this;
        }

        public int ActiveIdx
        {
            get
            {
                return activeIdx;
            }
            set
            {
                activeIdx = value;
            }
        }

        public TerminableYieldInstruction PageBreak()
        {
            activeIdx = 0;
            // Fades every slot toward 0 and waits on all of them; the slot texts are left in
            // place.
            return new CompositeTerminableInstruction(
                allTexts.Select(text => text.GetComponent<AsyncCanvasGroupFadeBehaviour>())
                    .Select(fader => fader.Fade(0f, .96f, LeanTweenType.linear)));
        }

        public TerminableYieldInstruction Dismiss()
        {
            activeIdx = 0;
            return Fader.Fade(0f, 1f, LeanTweenType.linear);
        }

        public TerminableYieldInstruction ShowNextText(string content)
        {
            GarbenexStateMachine.Instance.LogRollState.AppendToLog(string.Empty, content);

            // All slots are used; with three slots, for example, the fourth line causes the wrap.
            if (activeIdx == allTexts.Length)
            {
                return HideInnerAndRedisplay(content);
            }

            return ShowNextText(content, 0f);
        }

        TerminableYieldInstruction ShowNextText(string content, float delay)
        {
            var text = GetText(activeIdx);
            var fader = GetFader(activeIdx);

            // Startup behaviour
            if (activeIdx == 0 && Mathf.Approximately(TargetOpacity, 0f))
            {
                for (int i = 0; i < allTexts.Length; i++)
                {
                    GetText(i).text = string.Empty;
                    GetFader(i).Opacity = 0f;
                }

                // Auto-cleanup existing dialogs
                for (int i = 0; i < Fungus.SayDialog.activeSayDialogs.Count; i++)
                {
                    var say = Fungus.SayDialog.activeSayDialogs[i];
                    say.FadeWhenDone = true;
                }

                text.text = content;
                fader.Opacity = 1f;
                activeIdx++;
                return Fader.Fade(1f, 1f, LeanTweenType.linear);
            }

            // Advances before returning, so the next call writes to the following slot.
            activeIdx++;
            text.text = content;
            return fader.Fade(1f, 1f, LeanTweenType.linear);
        }

        TerminableYieldInstruction HideInnerAndRedisplay(string content)
        {
            var fadeOutOthers = new CompositeTerminableInstruction(
                allTexts.Select(text => text.GetComponent<AsyncCanvasGroupFadeBehaviour>())
                    .Select(fader => fader.Fade(0f, .96f, LeanTweenType.linear)));

            // Waits one second, then puts the text into slot 0 and raises its alpha over one
            // second, so the old text fades out first. Afterwards activeIdx is 1, so the next line
            // goes to the second slot.
            var tw = LeanTween.value(gameObject, (float f) => 
            {
                GetFader(0).Alpha = f;
            }, 0f, 1f, 1f)
                .setDelay(1f)
                .setOnStart(() => 
                {
                    activeIdx = 1;
                    GetText(0).text = content;
                })
                .setOnComplete(() => 
                {
                    activeIdx = 1;
                    GetText(0).text = content;
                    GetFader(0).Alpha = 1f;
                });

            var fadeInFirst = new LeanTweenYieldInstruction(tw, true);

            return new CompositeTerminableInstruction(fadeOutOthers, fadeInFirst);
        }

        Text GetText(int i)
        {
            return allTexts[i];
        }

        /// <summary>
        /// The Text object of each slot must carry its own fader.
        /// </summary>
        AsyncCanvasGroupFadeBehaviour GetFader(int i)
        {
            return GetText(i).GetComponent<AsyncCanvasGroupFadeBehaviour>();
        }


        public float Opacity
        {
            get
            {
                return Fader.Opacity;
            }
        }

        public float TargetOpacity
        {
            get
            {
                return Fader.TargetOpacity;
            }
        }

        AsyncCanvasGroupFadeBehaviour Fader
        {
            get
            {
                return base.gameObject.GetComponent<AsyncCanvasGroupFadeBehaviour>();
            }
        }
    }
}
