/*
 * Fills two mission panels for the stored character and calendar day and lets the player confirm
 * one to load its scene. TryPopulate, run by the inherited Enter, picks two MissionContents
 * through GetContentsForCharacterAndDay, keeps them in currentContents and writes their titles,
 * descriptions and map sprites into the lower-left and upper-right blocks (index 0 and 1).
 * OnLaunchClicked later reads currentContents by the same index, shows that block's confirmation
 * panel and wires its launch and delay buttons. Mission data is looked up by scene name through a
 * dictionary built lazily from the serialized array.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using ZalnoFen;

namespace Garbenex {
    public class GarbenexMissionSelectState : GarbenexPreMissionState {

        [SerializeField]
        private MissionBlock lowerLeftMissionBlock;
        [SerializeField]
        private MissionBlock upperRightMissionBlock;
        [SerializeField]
        private MissionContents [] allMissionDescriptions;
        /// <summary>
        /// Built on first access and then reused, so entries added to allMissionDescriptions
        /// afterwards are not seen. When two entries share a SceneName, the later one in the array
        /// wins.
        /// </summary>
        private Dictionary<string, MissionContents> ContentsByName {
            get {
                if(null == contentsByName) {
                    contentsByName = new Dictionary<string, MissionContents>();
                    foreach(var oneContent in allMissionDescriptions) {
                        contentsByName[oneContent.SceneName] = oneContent;
                    }
                }
                return contentsByName;
            }
        }

        CanvasGroup group;

        MissionContents [] currentContents;
        Dictionary<string, MissionContents> contentsByName;

        public void OnAnimationDebugStart() {
            Debug.Log("OnAnimationDebugStart");
        }

        public void OnAnimationDebugEnd() {
            Debug.Log("OnAnimationDebugEnd");
        }

        /// <summary>
        /// Returns an empty string when no mission has this scene name; otherwise the title, which
        /// falls back to the scene name when no title is set.
        /// </summary>
        public string GetTitleForMission(string sceneName) {
            string result = string.Empty;
            MissionContents contentsForScene = null;
            if(ContentsByName.TryGetValue(sceneName, out contentsForScene)) {
                result = contentsForScene.EpisodeTitle;
            }
            return result;
        }

        /// <summary>
        /// Inspector-edited data for one mission, keyed by sceneName. Title, location and
        /// description each fall back to sceneName when left null or empty, so a mission with only
        /// a scene name still shows text everywhere.
        /// </summary>
        [Serializable]
        public class MissionContents {
            [SerializeField]
            protected string sceneName;
            [SerializeField]
            protected string episodeTitle;
            [SerializeField]
            protected string location;
            [SerializeField, TextArea]
            protected string missionDescription;

            [SerializeField]
            public Sprite missionSprite;

            public string SceneName {
                get {
                    return sceneName;
                }
            }

            public string EpisodeTitle {
                get {
                    return string.IsNullOrEmpty(episodeTitle) ? sceneName : episodeTitle;
                }
            }

            public string Location {
                get {
                    return string.IsNullOrEmpty(location) ? sceneName : location;
                }
            }

            public string MissionDescription {
                get {
                    return string.IsNullOrEmpty(missionDescription) ? sceneName : missionDescription;
                }
            }
        }

        protected override void Awake() {
            group = GetComponent<CanvasGroup>();
            base.Awake();
        }

        [Serializable]
        public class ConfirmationBlock {
            public RectTransform root;
            public Text nameText;
            public Button launchButton;
            public Button delayButton;

            /// <summary>
            /// Looked up on every access rather than cached.
            /// </summary>
            public CanvasGroup CanvasGroup {
                get {
                    return root.GetComponent<CanvasGroup>();
                }
            }

            /// <summary>
            /// Reads activeInHierarchy, so it reports false while any parent is inactive, even
            /// after being set true; the setter only changes this root's own active flag.
            /// </summary>
            public bool Visible {
                get {
                    return root.gameObject.activeInHierarchy;
                }
                set {
                    root.gameObject.SetActive(value);
                }
            }
        }

        [Serializable]
        public class MissionBlock {
            public GameObject root;
            public Text headerText;
            public Text detailText;
            public Button button;
            public Image mapImage;
            
            public ConfirmationBlock confirmationBlock;
        }

        /// <summary>
        /// Clears the listeners on both blocks' confirm buttons, so a handler wired for one mission
        /// does not stay attached when another is chosen or the panel is closed.
        /// </summary>
        void ResetConfirmationButtons() {
            lowerLeftMissionBlock.confirmationBlock.launchButton.onClick.RemoveAllListeners();
            lowerLeftMissionBlock.confirmationBlock.delayButton.onClick.RemoveAllListeners();
            upperRightMissionBlock.confirmationBlock.launchButton.onClick.RemoveAllListeners();
            upperRightMissionBlock.confirmationBlock.delayButton.onClick.RemoveAllListeners();
        }

        /// <summary>
        /// i is 0 or 1 and indexes both currentContents and the blocks, so TryPopulate must have
        /// run first. (i + 1) % 2 picks the other block: 0 gives 1 and 1 gives 0. That block's
        /// confirmation is hidden so only one shows at a time. Listeners are reset before new ones
        /// are added, so clicking launch twice does not stack two handlers.
        /// </summary>
        public void OnLaunchClicked(int i) {
            var blockContents = currentContents[i];
            var currentBlock = GetBlockFor(i);
            var otherBlock = GetBlockFor((i + 1) % 2);
            currentBlock.confirmationBlock.Visible = true;
            otherBlock.confirmationBlock.Visible = false;
            ResetConfirmationButtons();
            // blockContents is captured now, so the scene loaded is the one chosen at click time
            // even if currentContents is replaced later.
            currentBlock.confirmationBlock.launchButton.onClick.AddListener(() => {
                ResetConfirmationButtons();
                Garbenex.GarbenexStateMachine.Instance.LoadingState.TransitionToGameScene(blockContents.SceneName);
            });
            currentBlock.confirmationBlock.delayButton.onClick.AddListener(() => {
                ResetConfirmationButtons();
                currentBlock.confirmationBlock.Visible = false;
            });
        }

        /// <summary>
        /// Logs and returns null for an unknown name rather than throwing.
        /// </summary>
        MissionContents GetContentsByName(string missionName) {
            if(!ContentsByName.ContainsKey(missionName)) {
                Debug.LogError("Bad Mission name: " + missionName);
                return null;
            }
            return ContentsByName[missionName];
        }

        /// <summary>
        /// Accepts days 0 to 7 and maps each pair of days to one mission number with calendarDay /
        /// 2 + 1: day 0 or 1 gives 1, day 5 gives 3, day 7 gives 4. Each character gets two scene
        /// names made from two of the three prefixes plus that number. For example, Pluto on day 5
        /// gets PLT3 and SP3; the first goes to block 0, the second to block 1.
        /// </summary>
        MissionContents[] GetContentsForCharacterAndDay(GarbenexCharacter character, int calendarDay) {
            if(character == GarbenexCharacter.NONE) {
                throw new ArgumentException($"Bad character given to GetContentsForCharacterAndDay: {character}", nameof(character));
            }
            if(calendarDay < 0 || calendarDay > 7) {
                throw new ArgumentException($"Bad date given to GetContentsForCharacterAndDay: {calendarDay}", nameof(calendarDay));
            }
            var missionNum = calendarDay / 2 + 1;
            switch(character) {
                case GarbenexCharacter.LunaTerra:
                    return new [] {
                        GetContentsByName("LTS" + missionNum),
                        GetContentsByName("PLT" + missionNum),
                    };
                case GarbenexCharacter.Pluto:
                    return new [] {
                        GetContentsByName("PLT" + missionNum),
                        GetContentsByName("SP" + missionNum),
                    };
                case GarbenexCharacter.Saturn:
                    return new [] {
                        GetContentsByName("LTS" + missionNum),
                        GetContentsByName("SP" + missionNum),
                    };
                default:
                    throw new ArgumentException($"Bad character given to GetContentsForCharacterAndDay: {character}", nameof(character));
            }
        }

        /// <summary>
        /// Runs after TryPopulate and before the screen is shown, so both confirmation panels start
        /// hidden each time the state is entered.
        /// </summary>
        protected override void WillShow() {
            upperRightMissionBlock.confirmationBlock.Visible = false;
            lowerLeftMissionBlock.confirmationBlock.Visible = false;
            base.WillShow();
        }

        /// <summary>
        /// GetCharacter never gives null, so the LunaTerra fallback never applies: with no character
        /// stored, NONE makes GetContentsForCharacterAndDay throw. Any entry left null by
        /// GetContentsByName makes the loop throw when it reads EpisodeTitle.
        /// </summary>
        protected override void TryPopulate() {
            var calendarDay = GarbenexLuaStore.Instance.GetInt("CalendarDay", 0);
            GarbenexCharacter? releventCharacter = GarbenexLuaStore.Instance.GetCharacter();
            if(!releventCharacter.HasValue) {
                releventCharacter = GarbenexCharacter.LunaTerra;
            }
            currentContents = GetContentsForCharacterAndDay(releventCharacter.Value, calendarDay);

            // Block 0 gets the title in capitals and block 1 in sentence case: a title of "deep
            // ORBIT" becomes "DEEP ORBIT" in block 0 and "Deep orbit" in block 1.
            for (int i = 0; i < 2; ++i) {
                var contents = currentContents[i];
                var block = GetBlockFor(i);
                var name = contents.EpisodeTitle;
                if(i == 0) {
                    name = name.ToUpper();
                } else {
                    name = char.ToUpper(name[0]) + name.Substring(1).ToLower();
                }

                // A mission already played keeps its title but has its button disabled and shows
                // the complete marker instead of the description, so it cannot be launched again
                // from here.
                if(Garbenex.GarbenexLuaStore.Instance.GetPlayedMission(contents.SceneName)) {
                    block.button.interactable = false;
                    block.headerText.text = name;
                    block.confirmationBlock.nameText.text = name;
                    block.detailText.text = "[MISSION COMPLETE]";
                    block.root.SetActive(true);
                } else {
                    block.button.interactable = true;
                    block.headerText.text = name;
                    block.confirmationBlock.nameText.text = name;
                    block.detailText.text = contents.MissionDescription + " →";
                    block.root.SetActive(true);
                }
                // Both tests use Unity's object truthiness, so a missing sprite or image leaves
                // the previous map sprite in place and only logs a warning.
                if(contents.missionSprite && block.mapImage) {
                    block.mapImage.sprite = contents.missionSprite;
                } else {
                    Debug.LogWarning("Cannot assign map image for mission " + contents.SceneName);
                }
            }
        }

        /// <summary>
        /// Any index other than 0 maps to the upper-right block.
        /// </summary>
        MissionBlock GetBlockFor(int i) {
            switch(i) {
                case 0:
                    return lowerLeftMissionBlock;
                default:
                    return upperRightMissionBlock;
            }
        }
    }
}
