/*
 * Flowchart command that dismisses a big narration panel and waits for it to finish. It falls back
 * to the shared default panel when none is assigned, and it logs an error and continues at once
 * when neither exists.
 */
using Fungus;
using ZalnoFen;
using UnityEngine;

namespace Garbenex
{
  [CommandInfo ("GARBENEX", "Big Narration Hide",
      "Hides the big narration block")]
  public class GarbenexBigNarrationHide : TerminableYieldCommand
  {
    [SerializeField]
    protected GarbenexBigNarration narrationBlock;

    public override void OnEnter()
    {
      // Set again on every entry, overriding any serialized value of this base-class flag before
      // Run is called.
      waitUntilFinished = true;

      if (narrationBlock == null) {
        narrationBlock = GarbenexBigNarration.DefaultBlock;
      }
      if (narrationBlock == null) {
        Debug.LogError("GarbenexBigNarrationHide can't find narration block; passing ...");
        Continue();
        return;
      }

      Run(narrationBlock.Dismiss());
    }

    public override Color GetButtonColor()
    {
      return new Color32 (255, 100, 255, 255);
    }

    public override string GetSummary()
    {
      return "> " + (narrationBlock ? narrationBlock.name : 
          GarbenexBigNarration.DefaultBlock ? GarbenexBigNarration.DefaultBlock.name : "<<NONE>>") + 
          ": Hide!";
    }
  } //GarbenexBigNarrationHide

} // namespace Garbenex
