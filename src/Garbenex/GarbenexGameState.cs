using ZalnoFen;
using ZalnoFen.Serialization;
using ZalnoFen.StateMachine;
using ZalnoFen.StateMachine.VN;
using UnityEngine;

namespace Garbenex
{
    /// <summary>
    /// Game state for the scripted game scene. It stays hidden until Enter, activates the scene
    /// when arriving from loading or from no state, fades out of black if no fade out is running
    /// yet, and records the mission as played under the active scene's name.
    /// </summary>
    public class GarbenexGameState : VNGameState
    {
        protected override void Awake()
        {
            base.Awake();
            // Deactivated after base setup, so the object stays hidden until Enter activates it.
            this.gameObject.SetActive(false);
        }

        public override System.Collections.IEnumerator Enter(IAsyncState lastState)
        {
            gameObject.SetActive(true);

            // The scene is activated only on arrival from loading or with no previous state.
            if (lastState == null ||
                lastState == GarbenexStateMachine.Instance.LoadingState)
            {
                ActivateGameScene();
            }

            if (GarbenexStateMachine.Instance.FadeToBlackTransition.IsIn &&
                !GarbenexStateMachine.Instance.FadeToBlackTransition.RunningOutTransition)
            {
                Debug.Log("GameState is controling fade out!");
                yield return GarbenexStateMachine.Instance.FadeToBlackTransition.RunOut(0.75f).GetEnumerator();
            }

            if (GarbenexLuaStore.Instance && ZalnoFen.GameScene.Instance)
            {
                // The mission is keyed by the scene name and only recorded when both singletons
                // exist.
                GarbenexLuaStore.Instance.SetPlayedMission(ZalnoFen.GameScene.Instance.gameObject.scene.name, true);
            }
        }

        public override System.Collections.IEnumerator Exit(IAsyncState nextState)
        {
            return base.Exit(nextState);
        }

        public override bool ActivateGameScene()
        {
            Debug.Log("Got ActivateGameState");
            return base.ActivateGameScene();
        }

        public override void TransitionIntoWithSave(string saveName)
        {
            Debug.Log("Got TransitionIntoWithSave: " + saveName);
            base.TransitionIntoWithSave(saveName);
        }

        public static GarbenexState StateId = GarbenexState.Game;
    }
}
