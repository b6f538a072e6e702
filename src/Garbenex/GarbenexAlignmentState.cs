/*
 * Shows the player's standing with three factions as a percentage and a banded progress sprite,
 * and times a short hold in which the sidebar is hidden. TryPopulate reads each faction's score
 * ratio from the Lua store and turns it into a whole percentage. That percentage picks both the
 * sprite shown in the faction's quadrant image and the text beside it. PrepForResultsState hides
 * the sidebar and starts a one-second timer. Update counts that timer down only while this state
 * is current and settled, then calls PrepForPreMissionState to bring the sidebar back.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using static UnityEngine.Mathf;

namespace Garbenex {

    public class GarbenexAlignmentState : GarbenexPreMissionState {

        /// <summary>
        /// Maps a whole-number percentage to one of six sprites. Bands are checked from the highest
        /// down, so each value lands in the first band whose lower bound it meets.
        /// </summary>
        [Serializable]
        private class ProgressImages {
            public Sprite zero;
            public Sprite oneToNineteen;
            public Sprite twentyToThirtyNine;
            public Sprite fourtyToFiftyNine;
            public Sprite sixtyToSeventyNine;
            public Sprite eightyToOneHundred;

            /// <summary>
            /// For example, 45 fails the 80 and 60 checks, passes 40, and gets fourtyToFiftyNine.
            /// Zero and any negative value get zero. Values above 100 still get eightyToOneHundred.
            /// </summary>
            public Sprite GetSpriteForValue(int value) {
                if (value >= 80) return eightyToOneHundred;
                else if (value >= 60) return sixtyToSeventyNine;
                else if (value >= 40) return fourtyToFiftyNine;
                else if (value >= 20) return twentyToThirtyNine;
                else if (value >= 1) return oneToNineteen;
                else return zero;
            }
        }

        /// <summary>
        /// Quadrant images; GetImageForFaction assigns a faction to q1, q2 and q3 only.
        /// </summary>
        [SerializeField] Image q1Image;
        [SerializeField] Image q2Image;
        [SerializeField] Image q3Image;
        [SerializeField] Image q4Image;

        [SerializeField] ProgressImages cgImages;
        [SerializeField] ProgressImages cmImages;
        [SerializeField] ProgressImages mfImages;

        [SerializeField] Text cgPercentText;
        [SerializeField] Text cmPercentText;
        [SerializeField] Text mfPercentText;

        /// <summary>
        /// Seconds the sidebar stays hidden after PrepForResultsState before Update restores it.
        /// </summary>
        private const float ResultsHoldTime = 1.0f;
        private float resultsTimer;

        /// <summary>
        /// Makes the sidebar visible and clickable again and zeroes the timer, which stops the
        /// countdown in Update.
        /// </summary>
        public void PrepForPreMissionState() {
            resultsTimer = 0.0f;
            SidebarGroup.alpha = 1.0f;
            SidebarGroup.interactable = true;
            SidebarGroup.blocksRaycasts = true;
        }

        /// <summary>
        /// Hides the sidebar, blocks clicks on it and arms the countdown that later calls
        /// PrepForPreMissionState.
        /// </summary>
        public void PrepForResultsState() {
            resultsTimer = ResultsHoldTime;
            SidebarGroup.alpha = 0.0f;
            SidebarGroup.interactable = false;
            SidebarGroup.blocksRaycasts = false;
        }

        /// <summary>
        /// Coming from the boot state, waits for it to finish exiting plus about two-thirds of a
        /// second before the base entry runs. Any other previous state enters at once.
        /// </summary>
        public override IEnumerator Enter(ZalnoFen.StateMachine.IAsyncState lastState) {
            if (lastState is GarbenexBootState) {
                yield return GarbenexStateMachine.Instance.WaitForLastStateExit();
                yield return new WaitForSeconds(0.6666f);
            }

            yield return base.Enter(lastState);
        }

        public override void Update() {
            base.Update();

            // Skipping the countdown during a transition keeps the hold time from being used up
            // behind a crossfade.
            if (!GarbenexStateMachine.Instance.IsTransitioning && GarbenexStateMachine.Instance.State == this) {
                if (resultsTimer > 0.0f) {
                    resultsTimer -= Time.deltaTime;
                    // The sidebar comes back on the frame the timer drops below zero, for example
                    // after about sixty frames of 1/60 s from a 1.0 start.
                    if (resultsTimer < 0.0f) {
                        PrepForPreMissionState();
                    }
                }
            }
        }

        protected override void TryPopulate() {
            base.TryPopulate();

            // With no Lua store, all three faction displays keep whatever they showed before.
            if (GarbenexLuaStore.Instance) {
                PopulateFactionData(GarbenexFaction.CelestialMechanics);
                PopulateFactionData(GarbenexFaction.CradlesGraces);
                PopulateFactionData(GarbenexFaction.MemorialFoundation);
            }
        }

        private void PopulateFactionData(GarbenexFaction faction) {
            var score = GarbenexLuaStore.Instance.GetFactionScoreRatio(faction);
            // Clamping then truncating: a ratio of 0.456 becomes 45.6, then 45, shown as "45%". A
            // ratio of 1.3 clamps to 1 and shows "100%".
            var percentage = (int)(Clamp01(score) * 100.0f);

            var image = GetImageForFaction(faction);
            var imagesTable = GetProgressImagesForFaction(faction);
            var sprite = imagesTable.GetSpriteForValue(percentage);
            image.sprite = sprite;

            var text = GetTextForFaction(faction);
            text.text = percentage + "%";
        }

        /// <summary>
        /// Each of the three lookups returns null for any faction other than the three that
        /// TryPopulate passes in.
        /// </summary>
        private Text GetTextForFaction(GarbenexFaction faction) {
            switch (faction) {
            case GarbenexFaction.CelestialMechanics: return cmPercentText;
            case GarbenexFaction.CradlesGraces: return cgPercentText;
            case GarbenexFaction.MemorialFoundation: return mfPercentText;
            }

            return null;
        }

        private ProgressImages GetProgressImagesForFaction(GarbenexFaction faction) {
            switch (faction) {
            case GarbenexFaction.CelestialMechanics: return cmImages;
            case GarbenexFaction.CradlesGraces: return cgImages;
            case GarbenexFaction.MemorialFoundation: return mfImages;
            }

            return null;
        }

        /// <summary>
        /// CelestialMechanics is shown in q3, CradlesGraces in q2 and MemorialFoundation in q1.
        /// </summary>
        private Image GetImageForFaction(GarbenexFaction faction) {
            switch (faction) {
            case GarbenexFaction.CelestialMechanics: return q3Image;
            case GarbenexFaction.CradlesGraces: return q2Image;
            case GarbenexFaction.MemorialFoundation: return q1Image;
            }

            return null;
        }
    }
}
