using Fungus;
using UnityEngine;

namespace Garbenex
{

  /// <summary>
  /// This command unloads all the mission SceneStates at the end of the
  /// mission, transitioning back to premission state.
  /// </summary>
  [CommandInfo("GARBENEX", 
               "Back to PreMission", 
               "Head back to the premission state.")]
  [AddComponentMenu("")]
  [ExecuteInEditMode]
  public class GarbenexBackToPreMission : Command
  {
    /// <summary>
    /// Unloads the mission scenes by passing through the loading state on the way to mission
    /// select.
    /// </summary>
    public override void OnEnter()
    {
      GarbenexStateMachine.Instance.LoadingState
        .TransitionThroughAndUnload(
            GarbenexStateMachine.Instance.MissionSelectState);
      // The block is stopped so no later command in it runs against the scenes being unloaded.
      if (ParentBlock) {
        ParentBlock.Stop();
      }
    }

    public override Color GetButtonColor() { return new Color32(126, 0, 0, 255); }
  }
}
