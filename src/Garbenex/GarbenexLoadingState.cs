/*
 * Loading screen state that also routes save loading. Enter waits for the boot state to exit or
 * fades to black when leaving the game, shows the backing image, then clears any black. Exit fades
 * instantly to black, hides the backing image and fades back out. Save loads without a scene path
 * load into the menu UI and go to mission select, while the others use the base scene load.
 */
using System;
using System.Collections;
using ZalnoFen;
using ZalnoFen.Serialization;
using ZalnoFen.StateMachine;
using ZalnoFen.StateMachine.VN;
using UnityEngine;
using UnityEngine.UI;

namespace Garbenex
{
    public class GarbenexLoadingState : VNLoadingState
    {
        [SerializeField]
        LegacyImageCharacterActor backgrounds;

        [SerializeField]
        Image backingImage;

        public override IEnumerator Enter(IAsyncState lastState)
        {
            if (lastState == GarbenexStateMachine.Instance.BootState)
            {
                yield return GarbenexStateMachine.Instance.WaitForLastStateExit();
            }

            if (lastState == GarbenexStateMachine.Instance.GameState)
            {
                Debug.Log("Loading state is fading to black ...");
                yield return GarbenexStateMachine.Instance.FadeToBlackTransition.RunIn(0.33f).GetEnumerator();
            }

            backingImage.enabled = true;
            backgrounds.Hide(0);   // No matter what happens in this scene ENSURE we are hidden.

            gameObject.SetActive(true);
            EnableInteraction();

            // Don't show loading state until the loading screen is visible behind it.
            if (GarbenexStateMachine.Instance.FadeToBlackTransition.IsIn)
            {
                yield return GarbenexStateMachine.Instance.FadeToBlackTransition.RunOut(0f).GetEnumerator();
            }
        }

        public override IEnumerator Exit(IAsyncState nextState)
        {
            yield return null;

            // The instant fade hides the moment the backing image is turned off, and the 0.33 s
            // fade out reveals the next state.
            yield return GarbenexStateMachine.Instance.FadeToBlackTransition.RunIn(0f).GetEnumerator();
            backingImage.enabled = false;
            yield return GarbenexStateMachine.Instance.FadeToBlackTransition.RunOut(0.33f).GetEnumerator();

            gameObject.SetActive(false);
            DisableInteraction();
        }

        public override void TransitionToGameSceneWithSaveFile(string saveName, Action<float> progressListener = null, Action completeListener = null)
        {
            // A null name or a save that is not found on disk throws before any state changes.
            if (saveName == null)
            {
                throw new ArgumentNullException("saveName");
            }

            if (!SaveDepot.Instance.HasSave(saveName, SaveDepot.SaveMode.File))
            {
                throw new ArgumentException(string.Format("No save file with name {0} found", saveName), "saveName");
            }

            string scenePath = SaveDepot.Instance.GetScenePath(saveName);

            // Mail is reset on both paths, before the save is loaded.
            GarbenexStateMachine.Instance.MailState.ResetEmail();

            if (string.IsNullOrEmpty(scenePath))
            {
                // Load the save into our UI and transition to the MissionSelectState.
                VNStateMachine.Instance.TransitionToState(this, false,
                    () => GarbenexStateMachine.Instance.StartCoroutine(UnloadAndLoadIntoUI(saveName, completeListener)));
            }
            else
            {
                base.TransitionToGameSceneWithSaveFile(saveName, progressListener, completeListener);
            }
        }

        /// <summary>
        /// Unloads the current scene, loads the save, forces a canvas update so the UI shows the
        /// loaded values, then goes to mission select. It calls completeListener only when one was
        /// given.
        /// </summary>
        IEnumerator UnloadAndLoadIntoUI(string saveName, Action completeListener)
        {
            yield return UnloadCurrentScene();
            
            SaveDepot.Instance.Load(saveName, SaveDepot.SaveMode.File);
            Canvas.ForceUpdateCanvases();
            
            GarbenexStateMachine.Instance.TransitionToState(GarbenexStateMachine.Instance.MissionSelectState);

            if (completeListener != null)
            {
                completeListener();
            }
        }
    }
}
