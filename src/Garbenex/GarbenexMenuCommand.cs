using Fungus;
using ZalnoFen;
using ZalnoFen.UI;
using UnityEngine;

namespace Garbenex
{

  /// <summary>
  /// This command is basically just a MenuCommand sub-class, but we need to
  /// pass along our special custom option payload, so we copy-pasta the entire
  /// base class OnEnter method------- wah wah waaaaah -----
  /// </summary>
  [CommandInfo ("GARBENEX", "Menu",
                "Menu command, but with that GARBENEX flair.")]
  [AddComponentMenu ("")]
  [ExecuteInEditMode]
  public class GarbenexMenuCommand : MenuCommand
  {
    [SerializeField]
    GarbenexFaction faction;

    /// <summary>
    /// Mirrors the base menu command but adds the faction to each option it creates.
    /// </summary>
    public override void OnEnter ()
    {
      // A menu dialog set on this command becomes the active one for this and later menu commands.
      if (setMenuDialog != null) {
        MenuDialog.ActiveMenuDialog = setMenuDialog;
      }

      // With hide-if-visited, an option whose target block has already run is never added.
      bool hideOption = hideIfVisited && targetBlock != null && targetBlock.GetExecutionCount () > 0;
      if (!hideOption) {
        GarbenexMenuDialog md = MenuDialog.GetMenuDialog () as GarbenexMenuDialog;

        // Only an GarbenexMenuDialog can carry the faction, so any other dialog type gets no option.
        if (md != null) {
          md.SetActive (true);

          Flowchart flowchart = GetFlowchart ();
          string displayText = flowchart.SubstituteVariables (text);

          md.AddOption(displayText, interactable, targetBlock, faction);
        }
      }

      // Continues at once; the menu waits for the choice, not this command.
      Continue ();
    }

  }
}
