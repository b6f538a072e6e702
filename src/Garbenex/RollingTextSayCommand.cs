/*
 * Flowchart command that adds a line of story text to a RollingText after replacing active custom
 * tags and flowchart variables. It continues at once when there is no target, when the text is
 * blank, or when it neither blocks nor waits for a click. Otherwise it signals that it started and
 * runs a wait coroutine. Its Waiting and Terminated values come from the same extension helpers it
 * clears on entry.
 */
using Fungus;
using ZalnoFen;
using UnityEngine;

namespace Garbenex
{
  [CommandInfo ("GARBENEX", "Rolling Text: Say",
                "Say command, but for rolling text.")]
  [AddComponentMenu ("")]
  [ExecuteInEditMode]
  public class RollingTextSayCommand : RollingTextCommand,
      IWaitCommand, ITerminatable
  {
    [SerializeField]
    protected string storyText;

    [Tooltip("Does this say block a number of other long-running actions (like moves or fades)?")]
    [SerializeField]
    protected bool isSentinel = true;

    [Tooltip("Wait for player to click before continuing.")]
    [SerializeField]
    protected bool waitForClick = true;

    public string StoryText
    {
      get { return storyText; }
    }

    public override void OnEnter ()
    {
      // Whitespace-only text counts as empty and is skipped; storyText is expected to be non-null
      // because Trim is called on it.
      if (!RollingText || string.IsNullOrEmpty(storyText.Trim())) {
        Continue ();
        return;
      }

      // Flags left from a previous run are cleared before the new wait starts.
      this.ClearTerminated();
      this.ClearWaiting();

      Flowchart flowchart = GetFlowchart ();

      // Replace custom tags with the start and end tag substitutions.
      string displayText =  storyText;
      // Process custom tags
      foreach (var ct in CustomTag.activeCustomTags) {
        displayText = displayText.Replace(ct.TagStartSymbol, ct.ReplaceTagStartWith);

        // End tags are replaced only when both the end symbol and its replacement are non-empty,
        // while start tags are always replaced.
        if (ct.TagEndSymbol != string.Empty && ct.ReplaceTagEndWith != string.Empty) {
          displayText = displayText.Replace(ct.TagEndSymbol, ct.ReplaceTagEndWith);
        }
      }
      displayText = flowchart.SubstituteVariables(displayText);

      RollingText.AddLine(displayText);

      if (!isSentinel && !waitForClick) {
        Continue ();
        return;
      }

      this.SignalCommandStarted ();

      StartCoroutine(this.WaitForComplete (
            waitForClick /*waitForClick*/
            ));
    }
    
    public override Color GetButtonColor()
    {
      return new Color32 (184, 210, 235, 255);
    }
    
    public override string GetSummary ()
    {
      // The > prefix marks commands that block the flowchart.
      string blockingPrefix = isSentinel ? "> " : string.Empty;
      return blockingPrefix + storyText;
    }

    #region ZalnoFen.IWaitCommand implementation

    public bool Waiting
    {
      get { return this.IsWaiting(); }
    }

    #endregion

    #region ZalnoFen.ITerminatable implementation

    public bool Terminated
    {
      get { return this.IsTerminated(); }
    }

    public virtual void Terminate() 
    {
      this.MarkTerminated();
    }

    public virtual bool MayTerminate { get { return true; } }

    #endregion
  }

}// namespace Garbenex
