/*
 * Runs a boot or story-intro sequence, then leaves for a game scene or the alignment state. The
 * content is either a Fungus flowchart or an Ink text asset played by RollingText.
 * PrepForTransition queues what the next visit shows. If nothing is queued, Enter picks an asset
 * name from the selected character and the calendar day. When RollingText reports it is done,
 * RollingTextDone either leaves at once, or, if RollingText holds a queued scene transition, marks
 * the text done so the next input leaves through OnContinueClicked. Enter clears the queued
 * content after starting it, and Exit clears the target scene, so every visit starts from fresh
 * choices.
 */
using System;
using System.Collections;
using System.Linq;
using UnityEngine;
using Fungus;
using ZalnoFen;
using ZalnoFen.StateMachine;

namespace Garbenex {

    [RequireComponent(typeof(RollingText))]
    public class GarbenexBootState : GarbenexPreMissionState {
        public static GarbenexState StateId = GarbenexState.Boot;

        [SerializeField] private GameObject continueButtonRoot;

        [SerializeField] private CanvasGroup borderGroup;

        [SerializeField] private Transform flowchartRoot;

        /// <summary>
        /// Assets that PrepForTransition can look up by name.
        /// </summary>
        [SerializeField] private TextAsset[] knownTextAssets = new TextAsset[0];

        [SerializeField] private TextAsset nextTextAsset;
        [SerializeField] private string nextFlowchartName;

        /// <summary>
        /// True once the text finished while a scene transition was queued. OnContinueClicked
        /// leaves only while this is true.
        /// </summary>
        private bool rollingTextDone = false;
        private string targetScene = null;

        private bool firstVisit = true;

        protected override void Awake() {
            base.Awake();
            var rollingText = GetComponent<RollingText>();
            rollingText.RunAsInk = true;
        }

        /// <summary>
        /// Every parameter defaults to null, so any call also clears whatever it does not pass.
        /// Enter passes targetScene back in to keep it. A resolved nextTextAssetName overrides
        /// textAsset. An unresolved name logs a warning and keeps textAsset.
        /// </summary>
        public void PrepForTransition(TextAsset textAsset = null, string flowchartName = null, string targetScene = null, string nextTextAssetName = null) {
            var rollingText = GetComponent<RollingText>();
            rollingText.CancelIfRunning();
            rollingText.Clear();

            nextTextAsset = textAsset;
            nextFlowchartName = flowchartName;
            this.targetScene = targetScene;

            if (!string.IsNullOrEmpty(nextTextAssetName)) {
                // Exact, case-sensitive match. The first asset with the name wins, and null means
                // none was found.
                var resolvedAsset = knownTextAssets.FirstOrDefault(asset => asset.name == nextTextAssetName);
                if (resolvedAsset) {
                    nextTextAsset = resolvedAsset;
                } else {
                    Debug.LogWarning($"Cannot resolve text asset with name {nextTextAssetName}");
                }
            }
        }

        public override void Update() {
            // Any input is passed on. OnContinueClicked decides whether it does anything.
            if (InputDown) {
                OnContinueClicked();
            }
        }

        private void TimeToLeave() {
            // Cleared first, so further input before the state changes cannot call TimeToLeave
            // again.
            rollingTextDone = false;
            DisableInteraction();

            // A target scene goes through the loading state. Without one, control returns to the
            // alignment state.
            if (!string.IsNullOrEmpty(targetScene)) {
                GarbenexStateMachine.Instance.LoadingState.TransitionToGameScene(targetScene, false, null, null);
            } else {
                GarbenexStateMachine.Instance.TransitionToState(GarbenexStateMachine.Instance.AlignmentState, false, null);
            }
        }

        public void RollingTextDone() {
            // With a scene transition queued, the state waits for player input instead of leaving
            // on its own.
            if (GetComponent<RollingText>().HasQueuedSceneTransition) {
                Debug.Log("GarbenexBootState Got rolling text done; scene transition queued we good here");
                rollingTextDone = true;
            } else {
                Debug.Log("GarbenexBootState Got rolling text done; dip time time to dip!");
                TimeToLeave();
            }
        }

        public void OnContinueClicked() {
            if (!GarbenexStateMachine.Instance.IsTransitioning && 
                GarbenexStateMachine.Instance.State == this && 
                rollingTextDone) {
                TimeToLeave();
            }
        }

        /// <summary>
        /// The asset name depends on integer division of the calendar day. Days 0 and 1 give the
        /// character's boot asset, such as "LTboot". Later days give an arc number: day 2 or 3
        /// gives ARC2, and day 5 gives 5/2+1 = 3, such as "PLUTOARC3". With no known character, it
        /// logs an error and returns an empty string.
        /// </summary>
        public string PickNextAssetName() {
            var selectedCharacter = GarbenexLuaStore.Instance.Character;
            var nextAssetName = string.Empty;
            var calendarDay = GarbenexLuaStore.Instance.CalendarDay;
            if (calendarDay / 2 == 0) {
                switch (selectedCharacter) {
                    case GarbenexCharacter.LunaTerra: nextAssetName = "LTboot"; break;
                    case GarbenexCharacter.Pluto: nextAssetName = "Pboot"; break;
                    case GarbenexCharacter.Saturn: nextAssetName = "Sboot"; break;
                    default: 
                        Debug.LogError($"NO CHARACTER SET IN GarbenexStateMachine#HeadToBootSequence!!!");
                        break;
                }
            } else {
                var whichArc = calendarDay / 2 + 1;

                switch (selectedCharacter) {
                    case GarbenexCharacter.LunaTerra: nextAssetName = $"LTARC{whichArc}"; break;
                    case GarbenexCharacter.Pluto: nextAssetName = $"PLUTOARC{whichArc}"; break;
                    case GarbenexCharacter.Saturn: nextAssetName = $"SATURNARC{whichArc}"; break;
                    default: 
                        Debug.LogError($"NO CHARACTER SET IN GarbenexStateMachine#HeadToBootSequence!!!");
                        break;
                }
            }
            return nextAssetName;
        }

        public override IEnumerator Enter(ZalnoFen.StateMachine.IAsyncState lastState) {
            rollingTextDone = false;
            ApplyBackgroundAudio();
            var canvasGroup = GetComponent<CanvasGroup>();
            var rollingText = GetComponent<RollingText>();

            // Cancels and clears any text left from an earlier visit before the state becomes
            // visible.
            rollingText.CancelIfRunning();
            rollingText.Clear();
            
            canvasGroup.alpha = 1.0f;
            borderGroup.alpha = 0.0f;
            gameObject.SetActive(true);
            yield return ApplyBackgrounds();

            var localSource = GetComponent<AudioSource>();
            if (localSource) {
                localSource.Play();
            }

            // Picks an asset only when neither a flowchart nor an asset was queued. An empty name
            // leaves nothing to play.
            if (string.IsNullOrEmpty(nextFlowchartName) && !nextTextAsset) {
                var nextAssetName = PickNextAssetName();

                Debug.Log($"Picking next text asset named: {nextAssetName}");

                if (!string.IsNullOrEmpty(nextAssetName)) {
                    PrepForTransition(targetScene: targetScene, nextTextAssetName: nextAssetName);
                }
            }

            // Input stays disabled until the border's FlickerIn has played for the time
            // PlayAndGetTime returns.
            yield return new WaitForSeconds(PlayAndGetTime(borderGroup, "FlickerIn"));
            EnableInteraction();

            // A queued flowchart takes precedence over a queued text asset.
            if (!string.IsNullOrEmpty(nextFlowchartName)) {
                var flowchart = FindFlowchartByName(nextFlowchartName);

                if (flowchart) {
                    GarbenexStateMachine.Instance.LogRollState.SetLogCategoryTitle("BOOTUP: " + GarbenexLuaStore.Instance.GetCharacterName(), true, false);
                    rollingText.SignalDiscreteCommandOnClick = true;
                    // The flowchart is started by message, not through RollingText.Run.
                    flowchart.SendFungusMessage("StartZalnofenGraph");
                } else {
                    Debug.LogWarning($"Boot flowchart not found: {nextFlowchartName}");
                }
            } else if (nextTextAsset) {
                var assetName = nextTextAsset.name;
                // Suffix checks ignore case and run in this order, so "Pboot" gets the bootup
                // title and "SATURNARC3" gets the arc 3 title. A name matching none of them still
                // plays, without a title.
                if (assetName.EndsWith("boot", StringComparison.OrdinalIgnoreCase)) {
                    GarbenexStateMachine.Instance.LogRollState.SetLogCategoryTitle("BOOTUP: " + GarbenexLuaStore.Instance.GetCharacterName(), true, false);
                } else if (assetName.EndsWith("ARC2", StringComparison.OrdinalIgnoreCase)) {
                    GarbenexStateMachine.Instance.LogRollState.SetLogCategoryTitle("ARC 2 INTRO: " + GarbenexLuaStore.Instance.GetCharacterName(), true, false);
                } else if (assetName.EndsWith("ARC3", StringComparison.OrdinalIgnoreCase)) {
                    GarbenexStateMachine.Instance.LogRollState.SetLogCategoryTitle("ARC 3 INTRO: " + GarbenexLuaStore.Instance.GetCharacterName(), true, false);
                } else if (assetName.EndsWith("ARC4", StringComparison.OrdinalIgnoreCase)) {
                    GarbenexStateMachine.Instance.LogRollState.SetLogCategoryTitle("ARC 4 INTRO: " + GarbenexLuaStore.Instance.GetCharacterName(), true, false);
                } else if (assetName.EndsWith("MF", StringComparison.OrdinalIgnoreCase)) {
                    GarbenexStateMachine.Instance.LogRollState.SetLogCategoryTitle("MISSION RESULTS: MEMORIAL FOUNDATION", true, false);
                } else if (assetName.EndsWith("CM", StringComparison.OrdinalIgnoreCase)) {
                    GarbenexStateMachine.Instance.LogRollState.SetLogCategoryTitle("MISSION RESULTS: CELESITAL MECHANICS", true, false);
                } else if (assetName.EndsWith("CG", StringComparison.OrdinalIgnoreCase)) {
                    GarbenexStateMachine.Instance.LogRollState.SetLogCategoryTitle("MISSION RESULTS: CRADLE’S GRACES", true, false);
                } else {
                    Debug.LogWarning($"Can't resolve log name for {assetName}");
                }

                rollingText.SignalDiscreteCommandOnClick = false;
                rollingText.TextAsset = nextTextAsset;
                rollingText.Run();
            }
            // Clearing both means the next visit picks again unless PrepForTransition queues
            // something first.
            nextTextAsset = null;
            nextFlowchartName = null;
        }

        public override IEnumerator Exit(ZalnoFen.StateMachine.IAsyncState nextState) {
            DisableInteraction();

            // Clearing targetScene means a later visit returns to the alignment state unless a new
            // scene is queued.
            targetScene = null;

            firstVisit = false;

            // Fades to black before the prototype-done state. Before the loading state, it hides
            // this canvas and waits half a second instead.
            if (nextState is GarbenexPrototypeDoneState) {
                yield return GarbenexStateMachine.Instance.FadeToBlackTransition.RunIn(0.75f).GetEnumerator();
            }

            if (nextState is GarbenexLoadingState) {
                var canvasGroup = GetComponent<CanvasGroup>();
                canvasGroup.alpha = 0.0f;
                yield return new WaitForSeconds(0.5f);
            }

            gameObject.SetActive(false);
            rollingTextDone = false;
        }

        protected override void ApplyBackgroundAudio(float duration) {
        }

        /// <summary>
        /// Searches only direct children of flowchartRoot. Matching ignores case, and only the
        /// searched name is trimmed. Returns the first match's Flowchart component, or null when no
        /// child matches.
        /// </summary>
        private Flowchart FindFlowchartByName(string flowchartName) {
            var lowerFlowchartName = flowchartName.ToLower().Trim();
            foreach (Transform t in flowchartRoot) {
                if (t.name.ToLower() == lowerFlowchartName) {
                    return t.GetComponent<Flowchart>();
                }
            }
            return null;
        }
    }
}
