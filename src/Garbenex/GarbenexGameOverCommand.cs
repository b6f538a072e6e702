/*
 * Flowchart command that ends the game. It stops its own block, tells the save depot the game is
 * over if a depot exists, and moves the state machine to the credits state. From the in-game state
 * it goes through the loading state, which unloads on the way. From any other state it transitions
 * directly.
 */
using Fungus;
using ZalnoFen;
using UnityEngine;

namespace Garbenex
{

  /// <summary>
  /// This command tells the save depot that the game is over.
  /// </summary>
  [CommandInfo("GARBENEX", 
               "Game Over", 
               "My friendship with the GAME is OVER.")]
  [AddComponentMenu("")]
  [ExecuteInEditMode]
  public class GarbenexGameOverCommand : DiscreteCommand
  {
    public override void OnEnter()
    {
      if (ParentBlock) {
        ParentBlock.Stop();
      }

      if (GarbenexSaveDepot.Instance) {
        GarbenexSaveDepot.Instance.GameOver();
      } else {
        Debug.LogWarning("Could not resolve GarbenexSaveDepot in GameOverCommand!");
      }

      if (GarbenexStateMachine.Instance.State == GarbenexStateMachine.Instance.GameState) {
        GarbenexStateMachine.Instance.LoadingState
          .TransitionThroughAndUnload<GarbenexCreditsState>(
              GarbenexStateMachine.Instance.CreditsState);
      } else {
        GarbenexStateMachine.Instance.TransitionToState<GarbenexCreditsState>(
            GarbenexStateMachine.Instance.CreditsState);
      }
    }

    public override Color GetButtonColor() { return new Color32(126, 0, 0, 255); }
  }
}
