/*
 * Game-play state that, on entry, either starts the story flowchart fresh or restores a named save
 * file. TransitionIntoWithSave stores the save name and requests this state. Enter then calls
 * ActivateGameScene, which reads SaveName and clears it.
 */
using System.Collections;
using ZalnoFen.Serialization;
using UnityEngine;

namespace ZalnoFen.StateMachine.VN
{
    public class VNGameState : AsyncStateBehaviour, IVNGameState
    {
        #region Game State Interface
        /// <inheritdoc />
        public string SaveName { get; set; }
        
        #endregion
        
        public bool IsActivating { get; private set; }

        protected override void Awake()
        {
            
        }

        public override IEnumerator Enter(IAsyncState lastState)
        {
            ActivateGameScene();
            yield break;
        }

        public virtual void TransitionIntoWithSave(string saveName)
        {
            SaveName = saveName;
            
            VNStateMachine.Instance.TransitionToState(
                VNStateMachine.Instance.GameState);
        }

        public virtual bool ActivateGameScene()
        {
            bool loadedGame = false;
            EnableInteraction();
            
            // Don't load anything if we are fastforwarding
            if (Application.isEditor && FindObjectOfType<FastForwardBehaviour>())
            {
                // In the editor, a FastForwardBehaviour in the scene means nothing is started or
                // loaded, and false is returned.
                return loadedGame;
            }
            
            // Otherwise, auto-start, or restore a game
            if (string.IsNullOrEmpty(SaveName))
            {
                // A null or empty SaveName means a new game, so the flowchart gets its start
                // message.
                GameScene.Instance.Flowchart.SendFungusMessage("StartZalnofenGraph");
            }
            else
            {
                // Bail out if we don't have a savefile
                if (!SaveDepot.Instance.HasSave(SaveName, SaveDepot.SaveMode.File))
                {
                    // A missing save is logged and the game starts fresh, so the method still
                    // returns false.
                    Debug.LogErrorFormat("NO SAVE NAMED {0} FONUD; FAILING LOAD.", SaveName);

                    // Still start from startscene, so we leave things in a good state.
                    GameScene.Instance.Flowchart.SendFungusMessage("StartZalnofenGraph");
                }
                else
                {
                    SaveDepot.Instance.Load(SaveName, SaveDepot.SaveMode.File);
                    loadedGame = true;
                    // Forces the canvas layout to be recomputed now, so the UI reflects the
                    // restored state without waiting for end of frame.
                    Canvas.ForceUpdateCanvases();
                }

                // Clearing the name means a later Enter with no new name starts fresh instead of
                // reloading this save.
                SaveName = string.Empty; // Clear out name
            }

            return loadedGame;
        }

    }
}
