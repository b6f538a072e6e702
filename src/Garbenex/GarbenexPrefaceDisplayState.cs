/*
 * Shows the story preface for the current calendar day as three pages that fade in, wait for a
 * press, and fade out, then moves to the day-change state. Enter waits for the loading state to
 * finish exiting, then starts RunScroll without waiting on it. While input is held in this state,
 * Update raises the time scale to timescaleFactor; Exit and the end of RunScroll set it back to 1.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ZalnoFen;
using UnityEngine.UI;
using ZalnoFen.StateMachine;
using ZalnoFen.StateMachine.VN;
using System.Text.RegularExpressions;

namespace Garbenex {

    public class GarbenexPrefaceDisplayState : AsyncStateBehaviour {

        private static readonly Regex KnotKiller = new Regex(@"===?\s*\w+?\s*===?");
        /// <summary>
        /// Matches a name wrapped in two or three equals signs, such as "=== intro ===", or an
        /// arrow to cockpit such as "-&gt; cockpit"; GetContents deletes every match.
        /// </summary>
        private static readonly Regex KillAll = new Regex(@"(===?\s*\w+?\s*===?|-\s*>\s*cockpit)");

        [SerializeField]
        TextAsset arc1Asset;
        [SerializeField]
        TextAsset arc2Asset;
        [SerializeField]
        TextAsset arc3Asset;
        [SerializeField]
        TextAsset arc4Asset;
        [SerializeField]
        CanvasGroup contentPane;
        [SerializeField]
        UnityEngine.UI.Text contentText;

        [HideInInspector]
        [SerializeField]
        Text theContent;

        [SerializeField]
        float fadeTimeForPanes = 1.0f;

        [SerializeField]
        float runTimeInSeconds = 7.0f;

        [SerializeField]
        float timescaleFactor = 2.0f;

        protected override void Awake() {
            base.Awake();
        }

        public override IEnumerator Enter(IAsyncState lastState) {

            // Hidden before any waiting so the pane does not show before the first fade.
            contentPane.alpha = 0.0F;
            if(lastState == GarbenexStateMachine.Instance.LoadingState) {
                yield return GarbenexStateMachine.Instance.WaitForLastStateExit();
            }
            yield return base.Enter(lastState);

            StartCoroutine(RunScroll());
        }

        public override IEnumerator Exit(IAsyncState nextState) {
            Time.timeScale = 1.0F;
            // Waits for the day-change state to finish entering before this state's own exit runs.
            if(nextState == GarbenexStateMachine.Instance.DayChangeState) {
                yield return GarbenexStateMachine.Instance.WaitForNewStateEnter();
            }
            yield return base.Exit(nextState);
        }

        /// <summary>
        /// Checked every frame: during a transition, outside this state, or with input released,
        /// the scale is 1; otherwise it is timescaleFactor, serialized default 2, so holding input
        /// doubles the speed of time-scaled waits.
        /// </summary>
        public override void Update() {
            base.Update();

            //Check for invalid state
            if(GarbenexStateMachine.Instance.IsTransitioning ||
                GarbenexStateMachine.Instance.State != this ||
                !InputHeld) {
                Time.timeScale = 1.0F;
            } else {
                Time.timeScale = timescaleFactor;
            }
        }

        IEnumerator FadeInAndOut() {

            yield return LeanTween.value(gameObject, f => {
                contentPane.alpha = f;
            }, 0F, 1F, fadeTimeForPanes).GetEnumerator();

            while(!InputDown) {
                yield return null;
            }

            yield return LeanTween.value(gameObject, f => {
                contentPane.alpha = f;
            }, 1F, 0F, fadeTimeForPanes).GetEnumerator();
        }

        protected IEnumerator RunScroll() {

            yield return null;

            // Three pages are shown, indexed 0 to 2, each waiting for its own press.
            var contents = GetPaginatedContents();

            contentText.text = contents[0];
            yield return FadeInAndOut();
            contentText.text = contents[1];
            yield return FadeInAndOut();
            contentText.text = contents[2];
            yield return FadeInAndOut();

            // Reset before the transition so the next state does not start at the sped-up scale.
            Time.timeScale = 1.0F;
            GarbenexStateMachine.Instance.TransitionToState(
                GarbenexStateMachine.Instance.DayChangeState
            );
        }

        string[] GetPaginatedContents() {
            var content = GetContents();

            return TinyInkParser.GetChunkedContent(content, 3, true);
        }

        /// <summary>
        /// Days 0–1 use arc 1, 2–3 arc 2, 4–5 arc 3 and 6–7 arc 4; any other day logs an error and
        /// gives an empty string. For example, "=== intro ===\nHello\n-&gt; cockpit" has both
        /// matches removed and trims to "Hello".
        /// </summary>
        string GetContents() {
            TextAsset asset = null;
            var currentDay = GarbenexLuaStore.Instance.CalendarDay;
            switch(currentDay) {
                case 0: case 1:
                    asset = arc1Asset;
                    break;
                case 2: case 3:
                    asset = arc2Asset;
                    break;
                case 4: case 5:
                    asset = arc3Asset;
                    break;
                case 6: case 7:
                    asset = arc4Asset;
                    break;
                default:
                    Debug.LogError("COULD NOT RESOLVE ASSET FOR DAY: " + GarbenexLuaStore.Instance.CalendarDay);
                    return string.Empty;
                
            }
            return KillAll.Replace(asset.text, string.Empty).Trim();
        }
    }
}
