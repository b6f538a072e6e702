using Fungus;
using ZalnoFen;
using UnityEngine;

namespace Garbenex
{

  /// <summary>
  /// This command signals to the state machine that the prototype has ended,
  /// and that they should load that special prototype-over loading scene.
  /// </summary>
  [CommandInfo("GARBENEX", 
               "Prototype Over", 
               "My friendship with the prototype is OVER.")]
  [AddComponentMenu("")]
  [ExecuteInEditMode]
  public class GarbenexPrototypeOverCommand : DiscreteCommand
  {
    /// <summary>
    /// Ends the prototype and moves to the prototype-complete state.
    /// </summary>
    public override void OnEnter()
    {
      // The block is stopped before the state change so none of its remaining commands run.
      if (ParentBlock) {
        ParentBlock.Stop();
      }

      // Mission scenes are only loaded during the game state; from there the change goes through
      // loading to unload them.
      if (GarbenexStateMachine.Instance.State == GarbenexStateMachine.Instance.GameState) {
        GarbenexStateMachine.Instance.LoadingState
          .TransitionThroughAndUnload<GarbenexPrototypeDoneState>(
              GarbenexStateMachine.Instance.PrototypeDoneState);
      } else {
        GarbenexStateMachine.Instance.TransitionToState<GarbenexPrototypeDoneState>(
            GarbenexStateMachine.Instance.PrototypeDoneState);
      }
    }

    public override Color GetButtonColor() { return new Color32(126, 0, 0, 255); }
  }
}
