using System;
using UnityEngine;

namespace ZalnoFen.StateMachine.VN
{
    /// <summary>
    /// The game's one state machine. Awake registers Instance; Start brings up Steam (whose start-up
    /// also initializes the save depot) and then enters the initial state, the title card.
    /// </summary>
    public class VNStateMachine : AsyncStateMachine
    {
        public static VNStateMachine Instance { get; protected set; }

        [SerializeField] protected AsyncStateBehaviour initialState;
        [SerializeField] protected AsyncStateBehaviour mainMenuState;
        [SerializeField] protected VNGameState gameState;
        [SerializeField] protected VNLoadingState loadingState;

        /// <summary>
        /// Multiplies the length of UI animations; 1 plays them as authored.
        /// </summary>
        [SerializeField] protected float uiAnimationScale = 1f;

        public AsyncStateBehaviour MainMenuState
        {
            get { return mainMenuState; }
        }

        public VNGameState GameState
        {
            get { return gameState; }
        }

        public VNLoadingState LoadingState
        {
            get { return loadingState; }
        }

        public float UIAnimationScale
        {
            get { return uiAnimationScale; }
        }

        protected virtual void Awake()
        {
            Instance = this;
        }

        protected virtual void Start()
        {
            StartSteam();
            if (initialState)
            {
                TransitionToState(initialState);
            }
            else
            {
                Debug.LogWarning("VNStateMachine has no initial state to enter.");
            }
        }

        protected virtual void OnDestroy()
        {
            if (Instance == this)
            {
                Instance = null;
            }
        }

        /// <summary>
        /// Reports the achievement as fully done. Nothing waits for the result, which is only
        /// logged; without Steam the unlock is skipped.
        /// </summary>
        public void UnlockAchievement(string achievementId)
        {
            if (!SteamManager.Initialized)
            {
                Debug.LogWarningFormat("Steam is not running; achievement {0} not unlocked.", achievementId);
                return;
            }
            UnityEngine.Social.ReportProgress(achievementId, 100.0, success =>
            {
                if (!success)
                {
                    Debug.LogWarningFormat("Unlocking achievement {0} failed.", achievementId);
                }
            });
        }

        /// <summary>
        /// Reading SteamManager.Initialized creates the manager when there is none yet, and its
        /// Awake starts Steam.
        /// </summary>
        private void StartSteam()
        {
            try
            {
                if (!SteamManager.Initialized)
                {
                    Debug.LogWarning("Steam did not start; playing without achievements.");
                }
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }
    }
}
