/*
 * Runs the options screen, picking a full-screen or sidebar layout from where it was opened and
 * pausing game time while opened in game. Enter remembers the state to return to, except when
 * coming back from the save/load screen, so Back after a save or load still returns to the
 * original caller; Exit restores the time scale. The SFX and music sliders mirror mixer volumes:
 * the Pull methods convert mixer decibels to slider values, and slider changes write back through
 * the inherited volume properties.
 */
using ZalnoFen;
using ZalnoFen.StateMachine;
using ZalnoFen.StateMachine.VN;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Audio;
using Garbenex.UI;

namespace Garbenex {

    [RequireComponent(typeof(PerCharacterUIOverrideBehaviour))]
    public class GarbenexOptionsState : VNOptionsState {

        [SerializeField]
        private GameObject labelRoot;
        [SerializeField]
        private Button saveButton;
        [SerializeField]
        private Button loadButton;
        [SerializeField]
        private Button mainMenuButton;
        [SerializeField]
        private Button backButton;
        [SerializeField]
        private GarbenexSlider sfxSlider;
        [SerializeField]
        private GarbenexSlider musicSlider;
        [SerializeField]
        private Image backgroundImage;

        [SerializeField]
        private GameObject darkenRoot;
        [SerializeField]
        private RectTransform mainMenuConfirmRoot;

        private IAsyncState previousState;

        PerCharacterUIOverrideBehaviour overrider;
        float previousTimeScale;

        /// <summary>
        /// Searches the children on first use and caches the result; while no sidebar behaviour is
        /// found, the search repeats on each access.
        /// </summary>
        private GameObject SidebarRoot {
            get {
                if(!sidebarRoot) {
                    var behaviour = GetComponentInChildren<GarbenexSidebarBehaviour>();
                    if(behaviour) {
                        sidebarRoot = behaviour.gameObject;
                    }
                }
                return sidebarRoot;
            }
        }
        private GameObject sidebarRoot;

        /// <summary>
        /// The object starts inactive with interaction disabled until Enter runs, and the slider
        /// listeners are added once here so they are not duplicated on each entry.
        /// </summary>
        protected override void Awake() {
            overrider = GetComponent<PerCharacterUIOverrideBehaviour>();
            base.Awake();
            gameObject.SetActive(false);
            DisableInteraction();
            sfxSlider.onValueChanged.AddListener(SFXSliderChanged);
            musicSlider.onValueChanged.AddListener(MusicSliderChanged);
        }

        /// <summary>
        /// Opening in game, from the main menu, or with no character chosen gives the full-screen
        /// layout, with labels, back button and background and no sidebar; otherwise the sidebar
        /// layout is used. Main menu and save buttons are hidden only when the remembered state is
        /// the main menu.
        /// </summary>
        public override IEnumerator Enter(IAsyncState lastState) {
            if(lastState != GarbenexStateMachine.Instance.SaveLoadState){
                previousState = lastState;
            }
            mainMenuConfirmRoot.gameObject.SetActive(false);
            var contextualMenu = InGame;
            var fromMainMenu = previousState is GarbenexMainMenuState;
            var useFullScreenLayout = contextualMenu || fromMainMenu ||
                GarbenexLuaStore.Instance.Character == GarbenexCharacter.NONE;
            if(darkenRoot) {
                darkenRoot.gameObject.SetActive(InGame);
            }
            SidebarRoot.SetActive(!useFullScreenLayout);
            labelRoot.SetActive(useFullScreenLayout);
            backButton.gameObject.SetActive(useFullScreenLayout);
            mainMenuButton.gameObject.SetActive(!fromMainMenu);
            saveButton.gameObject.SetActive(!fromMainMenu);

			overrider.SuppressPerCharacterOverrides = useFullScreenLayout;

            // The current scale is saved before pausing so Exit can put it back rather than
            // assuming 1.
            if(contextualMenu) {
                previousTimeScale = Time.timeScale;
                Time.timeScale = 0;
            }

            backgroundImage.enabled = useFullScreenLayout;

            return base.Enter(lastState);
        }

        /// <summary>
        /// Restores only when InGame holds at exit, matching the pause made in Enter.
        /// </summary>
        public override IEnumerator Exit(IAsyncState nextState) {
            if(InGame) {
                Time.timeScale = previousTimeScale;
            }
            return base.Exit(nextState);
        }

        public void OnBack() {

            GarbenexStateMachine.Instance.TransitionToState(
                previousState
            );
        }

        public void OnSaveGame() {
            GarbenexStateMachine.Instance.SaveLoadState.PrepForMode(GarbenexSaveLoadState.DataMode.Save);
            GarbenexStateMachine.Instance.TransitionToState(
                GarbenexStateMachine.Instance.SaveLoadState
            );
        }

        public void OnLoadGame() {
            GarbenexStateMachine.Instance.SaveLoadState.PrepForMode(GarbenexSaveLoadState.DataMode.Load);
            GarbenexStateMachine.Instance.TransitionToState(
                GarbenexStateMachine.Instance.SaveLoadState
            );
        }

        public void OnReturnToMainMenu() {
            mainMenuConfirmRoot.gameObject.SetActive(true);
        }

        /// <summary>
        /// With a game scene loaded, the loading state carries the move so that scene is unloaded;
        /// otherwise the state machine moves straight to the main menu.
        /// </summary>
        public void OnReturnToMainConfirm() {
            if(GameScene.Instance) {
                GarbenexStateMachine.Instance.LoadingState.TransitionThroughAndUnload(
                    GarbenexStateMachine.Instance.MainMenuState
                );
            } else {
                GarbenexStateMachine.Instance.TransitionToState(
                    GarbenexStateMachine.Instance.MainMenuState
                );
            }
        }

        public void OnReturnToMainCancel() {
            mainMenuConfirmRoot.gameObject.SetActive(false);
        }

        /// <summary>
        /// Left empty, so no master volume is read into a slider.
        /// </summary>
        protected override void PullMasterMixerToSlider() {
        }

        /// <summary>
        /// Mixer values are in decibels and are turned into the linear value the slider shows. When
        /// the property cannot be read, the slider keeps its value and a warning is logged.
        /// </summary>
        protected override void PullSFXMixerToSlider() {
            var decibels = 0.0f;
            var got = mixer.GetFloat(SFXVolumeMixerProp, out decibels);
            if(got) {
                var linearVol = ZalnoFenUtils.DecibelToLinear(decibels);
                sfxSlider.value = linearVol;
            } else {
                Debug.LogWarning("Couldn't get SFX prop " + SFXVolumeMixerProp);
            }
        }

        /// <summary>
        /// Same as the SFX pull, but a failed read leaves the slider unchanged without a warning.
        /// </summary>
        protected override void PullMusicMixerToSlider() {
            var decibels = 0.0f;
            var got = mixer.GetFloat(MusicVolumeMixerProp, out decibels);
            if(got) {
                var linearVol = ZalnoFenUtils.DecibelToLinear(decibels);
                musicSlider.value = linearVol;
            }
        }

        void SFXSliderChanged(float f) {
            SFXVolume = f;
        }

        void MusicSliderChanged(float f) {
            MusicVolume = f;
        }
    }
}
