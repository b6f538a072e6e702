/*
 * Plays one chat script per character and calendar day through the attached RollingText component,
 * then closes the channel. TryPopulate parses the sidebar descriptions once, fills the side panels
 * for the current character, maps that character's speaker names to the player-character prefab,
 * and stores the day's asset in targetTextAsset. WillShow records the chat as seen in both the Lua
 * store and the save depot, may unlock an achievement, and starts RollingText on that stored
 * asset. Each presented line restarts a keyboard flicker and ellipsis fade and scrolls to the
 * bottom, while Space, a held BackQuote or a click on the backing raise the advance flag.
 * RollingTextComplete appends a Channel Closed button that leads back to mission select, and
 * chatDone then blocks further input.
 */
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using ZalnoFen.StateMachine;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

namespace Garbenex
{
    /// <summary>
    /// RollingText is fetched with GetComponent on this same object, so the attribute guarantees
    /// the lookup in the RollingText property finds one.
    /// </summary>
    [RequireComponent(typeof(RollingText))]
    public class GarbenexChatState : GarbenexPreMissionState
    {
        public static GarbenexState StateId = GarbenexState.Chat;

        /// <summary>
        /// These 24 names are every flag checked for the GARBENEX_CHAT_ALL achievement, and they
        /// follow the same "saw_chat_{Character}_day{Day}" pattern as SawVarName. For example,
        /// Pluto on day 3 writes "saw_chat_Pluto_day3". A name here that SawVarName never produces
        /// would keep the achievement from unlocking.
        /// </summary>
        public static string[] AllVarNames =
        {
            "saw_chat_Pluto_day0",
            "saw_chat_Pluto_day1",
            "saw_chat_Pluto_day2",
            "saw_chat_Pluto_day3",
            "saw_chat_Pluto_day4",
            "saw_chat_Pluto_day5",
            "saw_chat_Pluto_day6",
            "saw_chat_Pluto_day7",
            "saw_chat_Saturn_day0",
            "saw_chat_Saturn_day1",
            "saw_chat_Saturn_day2",
            "saw_chat_Saturn_day3",
            "saw_chat_Saturn_day4",
            "saw_chat_Saturn_day5",
            "saw_chat_Saturn_day6",
            "saw_chat_Saturn_day7",
            "saw_chat_LunaTerra_day0",
            "saw_chat_LunaTerra_day1",
            "saw_chat_LunaTerra_day2",
            "saw_chat_LunaTerra_day3",
            "saw_chat_LunaTerra_day4",
            "saw_chat_LunaTerra_day5",
            "saw_chat_LunaTerra_day6",
            "saw_chat_LunaTerra_day7"
        };

        #region STORED DATA

        /// <summary>
        /// Holds one character's chat scripts, with one Twine text asset for each day from 0 to 7.
        /// GetTextAssetForDay never returns demoTwine.
        /// </summary>
        [System.Serializable]
        public class ChatContentsDay
        {
            public GarbenexCharacter character;
            public TextAsset day0Twine;
            public TextAsset day1Twine;
            public TextAsset day2Twine;
            public TextAsset day3Twine;
            public TextAsset day4Twine;
            public TextAsset day5Twine;
            public TextAsset day6Twine;
            public TextAsset day7Twine;
            public TextAsset demoTwine;

            /// <summary>
            /// Any day outside 0 to 7, such as -1 or 8, falls to the default case and returns null.
            /// </summary>
            public TextAsset GetTextAssetForDay(int day)
            {
                switch (day)
                {
                    case 0:
                        return day0Twine;
                    case 1:
                        return day1Twine;
                    case 2:
                        return day2Twine;
                    case 3:
                        return day3Twine;
                    case 4:
                        return day4Twine;
                    case 5:
                        return day5Twine;
                    case 6:
                        return day6Twine;
                    case 7:
                        return day7Twine;
                    default:
                        return null;
                }
            }
        }

        #endregion

        #region INSPECTOR

        /// <summary>
        /// GetContentsForCharacter picks one of these three sets by the current character.
        /// </summary>
        [SerializeField]
        ChatContentsDay saturnChats;

        [SerializeField]
        ChatContentsDay lunaTerraChats;

        [SerializeField]
        ChatContentsDay plutoChats;

        /// <summary>
        /// WillShow, DidShow and ScrollDownGoddamIt set normalizedPosition to (0, 0), which pins
        /// the view to the bottom of the content.
        /// </summary>
        [SerializeField]
        ScrollRect scrollRect;

        /// <summary>
        /// Activated when a chat starts playing and deactivated in RollingTextComplete.
        /// </summary>
        [SerializeField]
        GameObject keyboardRoot;

        /// <summary>
        /// Instantiated under the RollingText content. Its children must include a Button and a
        /// Text, or RollingTextComplete hits a null reference.
        /// </summary>
        [SerializeField]
        GameObject channelClosedPrefab;

        /// <summary>
        /// The mapping methods assign this prefab to the player character's speaker labels. Every
        /// other speaker gets nonPcPrefab as RollingText's default.
        /// </summary>
        [SerializeField]
        GameObject pcPrefab;

        [SerializeField]
        GameObject nonPcPrefab;

        /// <summary>
        /// After each presented line, FlashAndWait sets this group's alpha to 0, waits
        /// ellipsisWaitTime, then eases it up to ellipsisFadeTarget over ellipsisFadeTime.
        /// </summary>
        [SerializeField]
        CanvasGroup ellipsisGroup;

        [SerializeField]
        float ellipsisWaitTime = 1f;

        [SerializeField]
        float ellipsisFadeTime = 0.5f;

        [SerializeField]
        float ellipsisFadeTarget = 0.5f;

        /// <summary>
        /// These four images and the border are switched on together by SetKeyboardFlickerState and
        /// off together by SetKeyboardNormalState.
        /// </summary>
        [SerializeField]
        Image keyboardBackingImage;

        [SerializeField]
        Image keyboardBackingFlickerImage;

        [SerializeField]
        Image keyboardIconImage;

        [SerializeField]
        Image keyboardIconFlickerImage;

        [SerializeField]
        UILineRenderer keyboardFlickerBorder;

        /// <summary>
        /// Parsed once into descriptions. It must contain every *_CHAT_DESC key read in
        /// TryPopulate, or the dictionary indexer throws.
        /// </summary>
        [SerializeField]
        TextAsset sidebarDescriptionTextAsset;

        [SerializeField]
        Image leftHeadImage;

        [SerializeField]
        Text leftTitleText;

        [SerializeField]
        Text leftNameText;

        [SerializeField]
        Text leftDescriptionText;

        [SerializeField]
        Image rightHeadImage;

        [SerializeField]
        Text rightNameText;

        [SerializeField]
        Text rightDescriptionText;

        /// <summary>
        /// Dimmed to 0.2 once the chat is done, and restored to 1 in WillShow if the chat is not
        /// done.
        /// </summary>
        [SerializeField]
        CanvasGroup leftBoxGroup;

        #endregion

        #region SHARED UI

        /// <summary>
        /// Stays null until the first TryPopulate that has a description asset, and is reused after
        /// that.
        /// </summary>
        Dictionary<string, string> descriptions;

        /// <summary>
        /// Calls GetComponent on each access and does not cache the result.
        /// </summary>
        CanvasGroup ScrollRectCanvasGroup
        {
            get { return scrollRect.GetComponent<CanvasGroup>(); }
        }

        #endregion

        #region ROLLING TEXT

        TextAsset targetTextAsset;
        /// <summary>
        /// Set true by RollingTextComplete. It is cleared when a new run starts in WillShow, or
        /// when TryPopulate picks an asset whose name differs from the one RollingText holds.
        /// </summary>
        bool chatDone = false;
        RollingText rollingText;

        RollingText RollingText
        {
            get
            {
	            // Caches the component on first access. Awake touches this property, so the
	            // rollingText field is filled before TryPopulate reads it directly.
	            return rollingText ? rollingText :
		            (rollingText = GetComponent<RollingText>());
            }
        }

        public bool ChatDone
        {
            get { return chatDone; }
        }

        #endregion

        #region UNITY

        /// <summary>
        /// Input is ignored while the machine is transitioning, while another state is active,
        /// after the chat is done, or while input is blocked.
        /// </summary>
        public override void Update()
        {
            if (GarbenexStateMachine.Instance.IsTransitioning ||
                GarbenexStateMachine.Instance.State != this ||
                chatDone ||
                this.InputBlocked)
            {
                return;
            }

            // Space must be pressed again for each advance. BackQuote counts on every frame it is
            // held, so holding it keeps advancing.
            if (Input.GetKeyDown(KeyCode.Space) ||
                Input.GetKey(KeyCode.BackQuote))
            {
                SetRollingTextFlag();
            }
        }

        #endregion

        #region PUBLIC

        /// <summary>
        /// Click counterpart to the keyboard input in Update. Unlike Update, it does not check
        /// chatDone or the state machine.
        /// </summary>
        public void ContentBackingClicked()
        {
            if (this.InputBlocked)
            {
                return;
            }

            SetRollingTextFlag();
        }

        /// <summary>
        /// Keyboard and click input both go through this single flag on RollingText.
        /// </summary>
        public void SetRollingTextFlag()
        {
            this.RollingText.NextFlag = true;
        }

        #endregion

        #region GarbenexPreMissionState

        #region SavedState

        /// <summary>
        /// Returns null when there is no Lua store, no character is set, or the day is negative.
        /// Otherwise it builds the flag name; for example, Saturn on day 5 gives
        /// "saw_chat_Saturn_day5".
        /// </summary>
        public string SawVarName
        {
            get
            {
                if (!GarbenexLuaStore.Instance ||
                    GarbenexLuaStore.Instance.Character == GarbenexCharacter.NONE ||
                    GarbenexLuaStore.Instance.CalendarDay < 0)
                {
                    return null;
                }

                return string.Format(
                    "saw_chat_{0}_day{1}",
                    GarbenexLuaStore.Instance.Character.ToString(),
                    GarbenexLuaStore.Instance.CalendarDay.ToString());
            }
        }

        /// <summary>
        /// Returns true when there is no Lua store and false when no flag name can be built.
        /// Otherwise it returns the stored flag, which defaults to false.
        /// </summary>
        public bool SawChat
        {
            get
            {
                if (!GarbenexLuaStore.Instance)
                {
                    return true;
                }

                string varName = SawVarName;
                if (string.IsNullOrEmpty(varName))
                {
                    return false;
                }

                return GarbenexLuaStore.Instance &&
                    GarbenexLuaStore.Instance.GetBool(SawVarName, false);
            }
        }

        /// <summary>
        /// Marks the chat as seen before showing it, then restarts playback of targetTextAsset.
        /// </summary>
        protected override void WillShow()
        {
            if (GarbenexLuaStore.Instance)
            {
                Debug.Log("Marking seen: " + SawVarName);
                GarbenexLuaStore.Instance.SetBool(SawVarName, true);
                // The achievement check below reads the save depot, not the Lua store, so the flag
                // is written to both.
                GarbenexSaveDepot.Instance.SetGameParameter(SawVarName, true);

                // The achievement unlocks only when every one of the 24 names is true in the save
                // depot.
                if (AllVarNames.All(name => GarbenexSaveDepot.Instance.GetGameParameterBool(name, false)))
                {
                    GarbenexStateMachine.Instance.UnlockAchievement("GARBENEX_CHAT_ALL");
                }

                // chatDone still holds the previous run's value here, so a finished chat opens
                // dimmed.
                leftBoxGroup.alpha = ChatDone ? 0.2f : 1f;
            }

            // Reset.
            SetKeyboardNormalState();

            // The keyboard flicker is reset before the base WillShow runs.
            base.WillShow();

            // A character that matches none of these cases leaves the log title as it was.
            switch (GarbenexLuaStore.Instance.Character)
            {
                case GarbenexCharacter.LunaTerra:
                    GarbenexStateMachine.Instance.LogRollState.SetLogCategoryTitle("COMMS: EUROPA", true);
                    break;
                case GarbenexCharacter.Pluto:
                    GarbenexStateMachine.Instance.LogRollState.SetLogCategoryTitle("COMMS: MARS", true);
                    break;
                case GarbenexCharacter.Saturn:
                    GarbenexStateMachine.Instance.LogRollState.SetLogCategoryTitle("COMMS: MERCURY", true);
                    break;
            }

            // Only when SetTextAsset returns true is chatDone cleared, the keyboard shown and
            // playback started with the state machine passed to Run.
            if (this.RollingText.SetTextAsset(targetTextAsset))
            {
                chatDone = false;
                keyboardRoot.SetActive(true);
                this.RollingText.Run(GarbenexStateMachine.Instance);
            }
        }

        protected override void DidShow()
        {
            // The view opens pinned to the latest lines.
            scrollRect.normalizedPosition = new Vector2(0f, 0f);

            base.DidShow();
        }

        /// <summary>
        /// Ends the chat. The keyboard is replaced by a Channel Closed button, input is blocked
        /// through chatDone, and the left box is dimmed.
        /// </summary>
        public void RollingTextComplete()
        {
            RectTransform contentRect = this.RollingText.ContentTransform;

            GameObject channelClosed = Instantiate(
                channelClosedPrefab,
                contentRect);
            Button channelClosedButton = channelClosed.GetComponentInChildren<Button>();
            Text channelClosedText = channelClosed.GetComponentInChildren<Text>();
            channelClosedText.text = "Channel Closed";
            channelClosedButton.onClick.AddListener(ChannelClosedClicked);

            keyboardRoot.SetActive(false);

            chatDone = true;

            leftBoxGroup.alpha = 0.2f;

            // Started last so that it also scrolls to the button that was just added.
            StartCoroutine(ScrollDownGoddamIt());
        }

        protected override void Awake()
        {
            // This subscription is what drives the flicker, the ellipsis and auto-scroll for each
            // line.
            this.RollingText.OnDidPresentTextBetter += OnDidPresentText;

            base.Awake();
        }

        /// <summary>
        /// Sets up the side panels, prefab mappings and targetTextAsset for the current character
        /// and day. WillShow later plays that asset.
        /// </summary>
        protected override void TryPopulate()
        {
            if (descriptions == null &&
                sidebarDescriptionTextAsset)
            {
                descriptions = TinyInkParser.GetChunkedContentByName(sidebarDescriptionTextAsset.text, parachuteCount: 20);
            }

            // Without a Lua store there is no asset to play, so WillShow's SetTextAsset receives
            // null.
            if (!GarbenexLuaStore.Instance)
            {
                targetTextAsset = null;
                return;
            }

            string charName = null;

            int day = GarbenexLuaStore.Instance.CalendarDay;
            GarbenexCharacter character = GarbenexLuaStore.Instance.Character;
            switch (character)
            {
                // Each character's left panel shows its counterpart: LunaTerra with Europa, Pluto
                // with Mars, Saturn with Mercury. Both panels read their text from descriptions.
                case GarbenexCharacter.LunaTerra:
                    charName = "Europa";
                    leftNameText.text = "EUROPA";
                    leftTitleText.text = "COMMAND";
                    leftDescriptionText.text = descriptions["EUROPA_CHAT_DESC"];

                    rightDescriptionText.text = descriptions["LT_CHAT_DESC"];

                    AssignLTPrefabs();
                    break;
                case GarbenexCharacter.Pluto:
                    charName = "Mars";
                    leftNameText.text = "MARS";
                    leftTitleText.text = "PILOT";
                    leftDescriptionText.text = descriptions["MARS_CHAT_DESC"];

                    rightDescriptionText.text = descriptions["PLUTO_CHAT_DESC"];

                    AssignPlutoPrefabs();
                    break;
                case GarbenexCharacter.Saturn:
                    charName = "Mercury";
                    leftNameText.text = "MERCURY";
                    leftTitleText.text = "BRIDGE";
                    leftDescriptionText.text = descriptions["MERCURY_CHAT_DESC"];

                    rightDescriptionText.text = descriptions["SATURN_CHAT_DESC"];

                    AssignSaturnPrefabs();
                    break;
            }

            // GetContentsForCharacter returns null for a character with no chat set, and that also
            // clears the target.
            var contents = GetContentsForCharacter(character);
            if (contents == null)
            {
                targetTextAsset = null;
                return;
            }

            // A day outside 0 to 7 gives a null asset, which leaves the shown chat as it is.
            targetTextAsset = contents.GetTextAssetForDay(day);
            // A changed script name re-enables input for the new chat. Revisiting the same
            // finished script keeps chatDone true, so that chat stays closed.
            if (rollingText.TextAsset && targetTextAsset &&
                rollingText.TextAsset.name != targetTextAsset.name)
            {
                chatDone = false;
            }
        }

        /// <summary>
        /// Clears the mappings first so another character's names do not carry over. Only these
        /// LunaTerra spellings use pcPrefab.
        /// </summary>
        void AssignLTPrefabs()
        {
            this.RollingText.DefaultTextPrefab = nonPcPrefab;
            this.RollingText.ClearPrefabMappings();
            this.RollingText.AddPrefabMapping("LT", pcPrefab);
            this.RollingText.AddPrefabMapping("L-T", pcPrefab);
            this.RollingText.AddPrefabMapping("Luna-Terra", pcPrefab);
            this.RollingText.AddPrefabMapping("LUNA-TERRA", pcPrefab);
        }

        void AssignPlutoPrefabs()
        {
            this.RollingText.DefaultTextPrefab = nonPcPrefab;
            this.RollingText.ClearPrefabMappings();
            this.RollingText.AddPrefabMapping("P", pcPrefab);
            this.RollingText.AddPrefabMapping("Pluto", pcPrefab);
            this.RollingText.AddPrefabMapping("PLUTO", pcPrefab);
        }

        void AssignSaturnPrefabs()
        {
            this.RollingText.DefaultTextPrefab = nonPcPrefab;
            this.RollingText.ClearPrefabMappings();
            this.RollingText.AddPrefabMapping("S", pcPrefab);
            this.RollingText.AddPrefabMapping("Saturn", pcPrefab);
            this.RollingText.AddPrefabMapping("SATURN", pcPrefab);
        }

        /// <summary>
        /// Returns null for NONE and for any character without a case.
        /// </summary>
        ChatContentsDay GetContentsForCharacter(GarbenexCharacter character)
        {
            switch (character)
            {
                case GarbenexCharacter.LunaTerra:
                    return lunaTerraChats;
                case GarbenexCharacter.Pluto:
                    return plutoChats;
                case GarbenexCharacter.Saturn:
                    return saturnChats;
            }

            return null;
        }

        /// <summary>
        /// Compares trimmed, lower-cased text, so " Mars " and "MERCURY" both match. A null name
        /// throws.
        /// </summary>
        bool CharacterIsBridgeBunny(string charName)
        {
            string lower = charName.ToLower().Trim();
            return (lower == "mars" ||
                lower == "europa" ||
                lower == "mercury");
        }

        /// <summary>
        /// Any name other than the three bridge names counts as a pilot, including an empty string.
        /// </summary>
        bool CharacterIsPilot(string charName)
        {
            return !CharacterIsBridgeBunny(charName);
        }

        #endregion

        #endregion

        #region FUN-CHAT

        /// <summary>
        /// Waits until OnDidPresentText sets readyForPickup, then clears it. It stops once chatDone
        /// is true, including when chatDone turns true during a wait.
        /// </summary>
        IEnumerator RunFunChatScripts()
        {
            while (!chatDone)
            {
                while (!readyForPickup)
                {
                    yield return null;
                }

                if (chatDone)
                {
                    yield break;
                }

                readyForPickup = false;
            }
        }

        #endregion

        #region HANDLERS

        /// <summary>
        /// Written by OnDidPresentText for each presented line.
        /// </summary>
        string lastCharName;
        string lastLine;
        Coroutine flashAndWaitCoroutine;
        bool readyForPickup = false;

        public void OnDidPresentText(string charName, string line)
        {
            lastCharName = charName;
            lastLine = line;
            readyForPickup = true;

            // A flicker still running from the previous line is reset to normal before it is
            // stopped, so the keyboard cannot stay lit.
            if (flashAndWaitCoroutine != null)
            {
                SetKeyboardNormalState();
                StopCoroutine(flashAndWaitCoroutine);
            }

            flashAndWaitCoroutine = StartCoroutine(FlashAndWait());
            StartCoroutine(ScrollDownGoddamIt());
        }

        #endregion

        #region COROUTINES

        /// <summary>
        /// With the defaults, the keyboard flickers for 0.1 s, the ellipsis stays hidden for 1 s,
        /// then fades to 0.5 alpha over 0.5 s. That is about 1.6 s in all.
        /// </summary>
        IEnumerator FlashAndWait()
        {
            ellipsisGroup.alpha = 0f;

            SetKeyboardFlickerState();
            yield return new WaitForSeconds(0.1f);
            SetKeyboardNormalState();

            yield return new WaitForSeconds(ellipsisWaitTime);

            // timer / ellipsisFadeTime can pass 1 on the last frame, so the alpha is set exactly
            // to the target after the loop.
            float timer = 0;
            while (timer < ellipsisFadeTime)
            {
                timer += Time.deltaTime;
                ellipsisGroup.alpha = LeanTween.easeInOutQuad(0f, ellipsisFadeTarget, timer / ellipsisFadeTime);
                yield return null;
            }

            ellipsisGroup.alpha = ellipsisFadeTarget;
            // A null handle tells OnDidPresentText there is no flicker left to stop.
            flashAndWaitCoroutine = null;
        }

        IEnumerator ScrollDownGoddamIt()
        {
            // Waits one frame so that content added in the same frame is counted before snapping
            // to the bottom.
            yield return null;
            scrollRect.normalizedPosition = new Vector2(0f, 0f);
        }

        #endregion

        #region MISC

        void SetKeyboardNormalState()
        {
            keyboardFlickerBorder.enabled = false;
            keyboardBackingFlickerImage.enabled = false;
            keyboardIconFlickerImage.enabled = false;
        }

        void SetKeyboardFlickerState()
        {
            keyboardFlickerBorder.enabled = true;
            keyboardBackingFlickerImage.enabled = true;
            keyboardIconFlickerImage.enabled = true;
        }

        #endregion

        /// <summary>
        /// Bound to the Channel Closed button in RollingTextComplete.
        /// </summary>
        void ChannelClosedClicked()
        {
            GarbenexStateMachine.Instance.TransitionToState(GarbenexStateMachine.Instance.MissionSelectState);
        }
    }
}
