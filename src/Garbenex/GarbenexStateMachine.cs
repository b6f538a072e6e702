using ZalnoFen.StateMachine.VN;
using UnityEngine;

namespace Garbenex {
    /// <summary>
    /// The game's state machine: the framework machine with every Garbenex screen as a typed state,
    /// the fade-to-black overlay and the story's routing between screens.
    /// </summary>
    public class GarbenexStateMachine : VNStateMachine {
        [SerializeField] private GarbenexAlignmentState alignmentState;
        [SerializeField] private GarbenexBootSplashState bootSplashState;
        [SerializeField] private GarbenexBootState bootState;
        [SerializeField] private GarbenexCharacterSelectState characterSelectState;
        [SerializeField] private GarbenexChatState chatState;
        [SerializeField] private GarbenexCreditsState creditsState;
        [SerializeField] private GarbenexDayChangeState dayChangeState;
        [SerializeField] private GarbenexDebugSceneSelectState debugSceneSelectState;
        [SerializeField] private GarbenexLogRollState logRollState;
        [SerializeField] private GarbenexMailState mailState;
        [SerializeField] private GarbenexMissionSelectState missionSelectState;
        [SerializeField] private GarbenexOptionsState optionsState;
        [SerializeField] private GarbenexPrefaceDisplayState prefaceDisplayState;
        [SerializeField] private GarbenexPrototypeDoneState prototypeDoneState;
        [SerializeField] private GarbenexSaveLoadState saveLoadState;
        [SerializeField] private GarbenexTrailerState trailerState;
        [SerializeField] private FadeToBlackTransition fadeToBlackTransition;

        public static new GarbenexStateMachine Instance {
            get { return VNStateMachine.Instance as GarbenexStateMachine; }
        }

        public GarbenexAlignmentState AlignmentState => alignmentState;
        public GarbenexBootSplashState BootSplashState => bootSplashState;
        public GarbenexBootState BootState => bootState;
        public GarbenexCharacterSelectState CharacterSelectState => characterSelectState;
        public GarbenexChatState ChatState => chatState;
        public GarbenexCreditsState CreditsState => creditsState;
        public GarbenexDayChangeState DayChangeState => dayChangeState;
        public GarbenexDebugSceneSelectState DebugSceneSelectState => debugSceneSelectState;
        public GarbenexLogRollState LogRollState => logRollState;
        public GarbenexMailState MailState => mailState;
        public GarbenexMissionSelectState MissionSelectState => missionSelectState;
        public GarbenexOptionsState OptionsState => optionsState;
        public GarbenexPrefaceDisplayState PrefaceDisplayState => prefaceDisplayState;
        public GarbenexPrototypeDoneState PrototypeDoneState => prototypeDoneState;
        public GarbenexSaveLoadState SaveLoadState => saveLoadState;
        public GarbenexTrailerState TrailerState => trailerState;

        public new GarbenexMainMenuState MainMenuState => base.MainMenuState as GarbenexMainMenuState;
        public new GarbenexGameState GameState => base.GameState as GarbenexGameState;
        public new GarbenexLoadingState LoadingState => base.LoadingState as GarbenexLoadingState;

        public FadeToBlackTransition FadeToBlackTransition => fadeToBlackTransition;

        /// <summary>
        /// Goes to the boot state, through the loading state when a game scene is loaded so the
        /// scene is unloaded on the way. The boot state picks its text by day and character.
        /// </summary>
        public void HeadToBootSequence() {
            LoadingState.TransitionThroughAndUnload(BootState);
        }

        /// <summary>
        /// The end of the story: the winning faction's boot text (the character's prefix, as for the
        /// arcs, then CG, CM or MF) and then that faction's ending scene. Memorial Foundation wins
        /// whenever neither other faction leads outright.
        /// </summary>
        public void PickWinningBootSequence() {
            var store = GarbenexLuaStore.Instance;
            string suffix;
            string scene;
            if (store.CradGraceWon) {
                suffix = "CG";
                scene = "CRADLESGRACES";
            } else if (store.CelMechWon) {
                suffix = "CM";
                scene = "CELESTIALMECHANICS";
            } else {
                suffix = "MF";
                scene = "MEMORIALFOUNDATION";
            }

            BootState.PrepForTransition(targetScene: scene, nextTextAssetName: GetEndingTextName(store.Character, suffix));
            HeadToBootSequence();
        }

        private static string GetEndingTextName(GarbenexCharacter character, string factionSuffix) {
            switch (character) {
                case GarbenexCharacter.LunaTerra: return "LT" + factionSuffix;
                case GarbenexCharacter.Pluto: return "PLUTO" + factionSuffix;
                case GarbenexCharacter.Saturn: return "SATURN" + factionSuffix;
                default: return factionSuffix;
            }
        }

        /// <summary>
        /// Throws the session away (script state, mail, log, any prepared boot text) and goes back
        /// to the main menu, unloading a game scene on the way.
        /// </summary>
        public void RestartDemo() {
            Time.timeScale = 1f;
            GarbenexLuaStore.Instance.Clear();
            MailState.ResetEmail();
            LogRollState.Clear();
            BootState.PrepForTransition();
            LoadingState.TransitionThroughAndUnload(MainMenuState);
        }
    }
}
