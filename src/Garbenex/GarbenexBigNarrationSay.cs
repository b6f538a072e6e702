/*
 * Flowchart command that shows story text on a big narration panel, falling back to the shared
 * default panel and skipping with an error when none is found. It also exposes that text for
 * localization, so text written through SetStandardText is what OnEnter later shows.
 */
using Fungus;
using ZalnoFen;
using UnityEngine;

namespace Garbenex
{
  [CommandInfo ("GARBENEX", "Big Narration Say",
      "Shows the narration block with specified content")]
  public class GarbenexBigNarrationSay : TerminableYieldCommand,
    ILocalizable
  {
    [SerializeField]
    protected GarbenexBigNarration narrationBlock;

    [Tooltip("Notes about this story text for other authors, localization, etc.")]
    [SerializeField]
    protected string description = "";

    [TextArea(5, 10)]
    [SerializeField]
    protected string storyText = "";

    public override void OnEnter()
    {
      if (narrationBlock == null) {
        narrationBlock = GarbenexBigNarration.DefaultBlock;
      }
      if (narrationBlock == null) {
        Debug.LogError("GarbenexBigNarrationSay can't find narration block; passing ...");
        Continue();
        return;
      }

      // Unlike the hide and page-break commands, this one does not force waitUntilFinished, so the
      // serialized value decides whether the flowchart waits.
      Run(narrationBlock.ShowNextText(storyText));
    }

    public override string GetSummary()
    {
      return (narrationBlock ? narrationBlock.name : 
          GarbenexBigNarration.DefaultBlock ? GarbenexBigNarration.DefaultBlock.name : "<<NONE>>") + 
          ": " + storyText;
    }

    #region ILocalizable impl

    public virtual string GetStandardText()
    {
      return storyText;
    }

    public virtual void SetStandardText(string standardText)
    {
      storyText = standardText;
    }

    public virtual string GetDescription()
    {
      return description;
    }

    public virtual string GetStringId()
    {
      // Keys take the form BIGNARR.<flowchart id>.<item id>.
      return "BIGNARR." + GetFlowchartLocalizationId() + "." + itemId;
    }

    #endregion

  } //GarbenexBigNarrationSay

} // namespace Garbenex
