/*
 * Debug menu that loads any named game scene through the loading state or goes back to the main
 * menu.
 */
using ZalnoFen.StateMachine;
using ZalnoFen.StateMachine.VN;
using UnityEngine;

namespace Garbenex
{
    public class GarbenexDebugSceneSelectState : AsyncStateBehaviour
    {
        public void OnSceneClicked(string sceneName)
        {
            Debug.Log("Selected scene " + sceneName);
            GarbenexStateMachine.Instance.LoadingState.TransitionToGameScene(sceneName);
        }

        public void OnBackClicked()
        {
            GarbenexStateMachine.Instance.TransitionToState(GarbenexStateMachine.Instance.MainMenuState);
        }
    }
}
