/*
 * Flowchart command that sets the log category title to a configured group name, with the date if
 * applyDate is set, and always continues. A missing log roll state or an empty name logs a warning
 * and skips the update.
 */
using Fungus;
using UnityEngine;

namespace Garbenex
{
  public class GarbenexMarkLogGroupCommand : Command
  {
    [SerializeField]
    string groupName;

    [SerializeField]
    bool applyDate = true;

    public override void OnEnter ()
    {
      if (!GarbenexStateMachine.Instance.LogRollState) {
        Debug.LogWarning("No log roll state found for command " +
          ParentBlock.BlockName + ":" + CommandIndex);
        Continue();
        return;
      }

      if (string.IsNullOrEmpty(groupName)) {
        Debug.LogWarning("No group name provided to command " +
          ParentBlock.BlockName + ":" + CommandIndex);
        Continue();
        return;
      }

      GarbenexStateMachine.Instance.LogRollState.SetLogCategoryTitle(
        groupName, applyDate, false);

      Continue();
    }

  } //class GarbenexMarkLogGroupCommand

} //namespace Garbenex
