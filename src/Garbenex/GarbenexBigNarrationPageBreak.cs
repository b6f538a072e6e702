/*
 * Flowchart command that starts a new page on a big narration panel, using the assigned panel or
 * the shared default one. It logs an error and continues when neither exists. It always sets the
 * wait flag and hides the wait and termination options in the inspector, so authors cannot change
 * how it blocks.
 */
using Fungus;
using ZalnoFen;
using UnityEngine;

namespace Garbenex
{
  [CommandInfo ("GARBENEX", "Big Narration Page Break",
      "Breaks the big narration into different pages")]
  public class GarbenexBigNarrationPageBreak : TerminableYieldCommand
  {
    [SerializeField]
    protected GarbenexBigNarration narrationBlock;

    public override void OnEnter()
    {
      waitUntilFinished = true;

      if (narrationBlock == null) {
        narrationBlock = GarbenexBigNarration.DefaultBlock;
      }
      if (narrationBlock == null) {
        Debug.LogError("GarbenexBigNarrationPageBreak can't find narration block; passing ...");
        Continue();
        return;
      }

      Run(narrationBlock.PageBreak());
    }

    public override string GetSummary()
    {
      return "> " + (narrationBlock ? narrationBlock.name : 
          GarbenexBigNarration.DefaultBlock ? GarbenexBigNarration.DefaultBlock.name : "<<NONE>>") + 
          ": Page Break";
    }

    /// <summary>
    /// The base check runs first so anything the base class hides stays hidden, and the three
    /// listed flags are hidden on top of that.
    /// </summary>
    public override bool IsPropertyVisible (string propertyName)
    {
      // Hide the waiting and termination properties
      if (!base.IsPropertyVisible(propertyName)) {
        return false;
      }

      if (propertyName == "waitUntilFinished" ||
          propertyName == "runInBackground" ||
          propertyName == "allowEarlyTerminate") {
        return false;
      }

      return true;
    }

    public override Color GetButtonColor()
    {
      return new Color32 (255, 30, 255, 255);
    }
  } //GarbenexBigNarrationPageBreak

} // namespace Garbenex
