/*
 * Shows the end screen with buttons to return to the main menu, restart, open a link or quit. Its
 * Enter replaces the base one, so no populate, sidebar, background or present-animation step runs.
 * Coming from the boot state, it waits for that exit and fades out of black over 0.75 seconds.
 * acceptingInput is a one-way latch that lets the menu and restart actions run once.
 */
using System.Collections;
using UnityEngine.SceneManagement;
using UnityEngine;
using ZalnoFen;
using ZalnoFen.StateMachine;
using ZalnoFen.StateMachine.VN;
using Garbenex;
using Garbenex.UI;

namespace Garbenex {
    public class GarbenexPrototypeDoneState : GarbenexPreMissionState {

        /// <summary>
        /// Only ever set to false, so after a menu or restart click every guarded button does
        /// nothing.
        /// </summary>
        bool acceptingInput = true;

        protected override void Awake() {
            base.Awake();
        }

        public override IEnumerator Enter(IAsyncState lastState) {

            if(lastState == GarbenexStateMachine.Instance.BootState) {
                yield return GarbenexStateMachine.Instance.WaitForLastStateExit();
            }

            ApplyBackgroundAudio();
            gameObject.SetActive(true);

            if(lastState == GarbenexStateMachine.Instance.BootState) {
                yield return GarbenexStateMachine.Instance.FadeToBlackTransition.RunOut(0.75F).GetEnumerator();
            }

            EnableInteraction();
        }

        public void OnMainMenuClicked() {
            if(!acceptingInput) {
                return;
            }
            acceptingInput = false;
            GarbenexStateMachine.Instance.RestartDemo();
        }

        public void OnLinkClicked() {
            Application.OpenURL("http://studio.example");
        }

        /// <summary>
        /// Quit checks the latch but does not clear it, so the other buttons still work after Quit.
        /// </summary>
        public void OnQuitClicked() {
            if(!acceptingInput) {
                return;
            }
            Application.Quit();
        }

        public void OnRestartClicked() {
            if(!acceptingInput) {
                return;
            }
            acceptingInput = false;
            // Loads the scene by its project path, replacing the loaded scenes.
            SceneManager.LoadScene("GARBENEX/Scenes/GlobalUI");
        }

        IEnumerator DoRestart() {
            yield break;
        }
    }
}
