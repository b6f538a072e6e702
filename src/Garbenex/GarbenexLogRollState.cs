/*
 * Keeps an on-screen log made of titled groups, each a header plus accumulated text, placed under
 * one parent object with a separator after each group. SetLogCategoryTitle opens a new group
 * whenever the title differs from the previous one. AppendToLog adds speaker-tagged paragraphs to
 * the current group, and ReplaceLastLine rewrites the newest paragraph from the offset recorded
 * just before it was added. Freeze packs each group as header, newline, text; Thaw clears the log,
 * rebuilds it from those strings and sets skipNext so the next AppendToLog call is dropped. Title
 * changes and appends are refused while the save depot reports loading, unless forced.
 */
using System.Collections.Generic;
using System.Linq;
using ZalnoFen;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
using ZalnoFen.StateMachine;
using UE = UnityEngine;

namespace Garbenex
{
  public class GarbenexLogRollState : GarbenexPreMissionState,
    ILogRollState {
    [UE.SerializeField]
    private UE.UI.ScrollRect scrollRect;
    [UE.SerializeField]
    private UE.GameObject darkenRoot;
    [UE.SerializeField]
    private UE.GameObject backButtonRoot;
    [UE.SerializeField]
    private UE.GameObject appendToHere;
    [UE.SerializeField]
    private UE.GameObject logCategorySeperatorPrefab;
    [UE.SerializeField]
    private UE.GameObject logCategoryContentGroupPrefab;
    
    
    [UE.SerializeField, UE.HideInInspector]
    private UE.GameObject logCategoryContentPrefab;

    /// <summary>
    /// Groups in creation order; Freeze reads them and Clear empties the list.
    /// </summary>
    private List<GarbenexLogGroup> contentGroups = new List<GarbenexLogGroup>();
    private GarbenexLogGroup liveGroup;
    private string lastCategoryTitle;
    private string lastCharacter;
    /// <summary>
    /// Length of liveGroup.ContentText before the newest paragraph was added; ReplaceLastLine keeps
    /// only the text before this offset.
    /// </summary>
    private int lastStartingIdx;
    /// <summary>
    /// Set by Thaw and cleared by the first AppendToLog call after it, which is discarded.
    /// </summary>
    private bool skipNext;

    protected override void Awake() {
      LogRollState.Instance = this;
      base.Awake();
    }

    /// <summary>
    /// Inside a game scene the log is laid over the mission with its own Back button; before a
    /// mission it is one of the sidebar's screens.
    /// </summary>
    protected override void WillShow() {
      var inGame = GarbenexGameScene.Instance;
      darkenRoot.SetActive(inGame);
      backButtonRoot.SetActive(inGame);
      Sidebar.SetVisibility(!inGame);
    }

    protected override void DidShow() {
      // In a ScrollRect, a vertical normalized position of 0 is the bottom of the content, so the
      // newest entries are in view.
      scrollRect.verticalNormalizedPosition = 0.0f;
    }

    public void Clear() {
      var childCount = appendToHere.transform.childCount;
      // Walks the children from last to first; Destroy takes effect at end of frame, so the
      // indices stay valid during the loop.
      for (var i = childCount - 1; i >= 0; --i) {
        Object.Destroy(appendToHere.transform.GetChild(i).gameObject);
      }
      // Puts back one leading separator, so each group added later sits between two separators.
      GameObject.Instantiate(
        logCategorySeperatorPrefab, appendToHere.transform);
      contentGroups.Clear();
      // With the title forgotten, the next SetLogCategoryTitle opens a new group even if its title
      // matches the old one.
      lastCategoryTitle = null;
      lastCharacter = null;
    }

    public void SetLogCategoryTitle(string title, bool applyDate = true,
      bool force = false) {
      // SetRaw passes force so Thaw can rebuild groups while loading is still in progress.
      if (GarbenexSaveDepot.Instance && GarbenexSaveDepot.Instance.IsLoading &&
          !force) {
        Debug.LogWarning("Won't set log category title during load: " + title);
        return;
      }

      // Example: CalendarDay 2 and title "Docking" give "DAY 3 | DOCKING".
      if (applyDate && GarbenexLuaStore.Instance) {
        title = string
          .Format("Day {0} | {1}", GarbenexLuaStore.Instance.CalendarDay + 1, title)
          .ToUpper().Trim();
      }

      // A repeat of the immediately preceding title keeps writing into the current group; a title
      // seen earlier but not last opens a new group.
      if (lastCategoryTitle != title) {
        lastCategoryTitle = title;
        liveGroup = GameObject.Instantiate(
          logCategoryContentGroupPrefab, appendToHere.transform)
          .GetComponent<GarbenexLogGroup>();
        liveGroup.HeaderText = title;
        liveGroup.ContentText = string.Empty;
        lastStartingIdx = 0;
        contentGroups.Add(liveGroup);
        GameObject.Instantiate(
          logCategorySeperatorPrefab, appendToHere.transform);
      }
    }

    public void OnBackClicked() {
      GarbenexStateMachine.Instance.TransitionToState(
        GarbenexStateMachine.Instance.GameState);
    }

    public virtual void AppendToLog(string characterName, string content) {
      if (this.skipNext) {
        Debug.LogWarning("Was asked to skip next; probably load. Won't append: " + content);
        this.skipNext = false;
        return;
      }
      if (GarbenexSaveDepot.Instance && GarbenexSaveDepot.Instance.IsLoading) {
        Debug.LogWarning("Won't set add text during load: " + content);
        return;
      }
      if (!this.liveGroup) {
        Debug.LogWarning("Log pushed with no category???");
        return;
      }
      if (string.IsNullOrEmpty(content)) {
        return;
      }
      
      // Content that is only whitespace is dropped after trimming.
      content = content.Trim();
      if(string.IsNullOrEmpty(content)) { return; }

      // Italic tags are removed, but bold is left intact because speaker names are wrapped in it.
      content = content.Replace("<i>", string.Empty)
        .Replace("</i>", string.Empty);

      // Example: ContentText "Hi" sets the offset to 2; after "\n\nYo" is appended,
      // ReplaceLastLine keeps "Hi" and adds the new paragraph after a blank line.
      lastStartingIdx = this.liveGroup.ContentText.Length;

      var final = string.IsNullOrEmpty(characterName)
        ? content
        : string.Format("<b>{0}</b>\n{1}", characterName.ToUpper(), content);
      if (this.liveGroup.ContentText.Length > 0) {
        this.liveGroup.ContentText += "\n\n" + final;
      } else {
        this.liveGroup.ContentText = final;
      }
    }

    public string[] Freeze() {
      // Thaw splits each string at the first newline, so the header has to be a single line, while
      // the content may span several.
      return contentGroups.Select(g => g.HeaderText + "\n" + g.ContentText).ToArray();
    }

    public void Thaw(string[] packedContents) {
      skipNext = true;
      Clear();
      foreach (var packed in packedContents) {
        // A string with no newline gives -1 here, and Substring(0, -1) throws.
        var firstNewlineIdx = packed.IndexOf('\n');
        var name = packed.Substring(0, firstNewlineIdx);
        var text = packed.Substring(firstNewlineIdx + 1);
        SetRaw(name, text);
      }
    }

    private void SetRaw(string categoryName, string textContent) {
      // Saved headers already carry their day prefix, so the date is not applied again.
      this.SetLogCategoryTitle(categoryName, applyDate: false, force: true);
      this.liveGroup.ContentText = textContent;
      // Setting the offset to the full length means a ReplaceLastLine right after a restore keeps
      // all restored text.
      this.lastStartingIdx = this.liveGroup.ContentText.Length;
    }

    public virtual void ReplaceLastLine(string characterName, string content) {
      if (!this.liveGroup) {
        Debug.LogWarning("Log asked to replace with no live line???");
        // AppendToLog also finds no live group, so this ends in its warning and adds nothing.
        AppendToLog(characterName, content);
        return;
      }

      // Unlike AppendToLog, empty content is not rejected here, so the last paragraph can be
      // replaced with just the speaker line or nothing.
      content = content.Trim().Replace("<i>", string.Empty).Replace("</i>", string.Empty);
      var final = string.IsNullOrEmpty(characterName)
        ? content
        : string.Format("<b>{0}</b>\n{1}", characterName.ToUpper(), content);
      var left = this.liveGroup.ContentText.Substring(0, this.lastStartingIdx);
      // When the kept part is empty, the new paragraph starts the group without a leading blank
      // line.
      var newContent = left.Length > 0 ? left + "\n\n" + final : final;
      this.liveGroup.ContentText = newContent;
    }
  }
}
