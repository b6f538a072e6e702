/*
 * Shows the current character's mail: each of three MailContentsDay records holds one ink text
 * asset per day, which TinyInkParser splits into chunks that are cached per day. TryPopulate picks
 * the record for the Lua store's character and collects every chunk from day 0 through the current
 * calendar day. Activate then creates a mail item and a separator for each chunk not already
 * shown, keyed by its day and index. AllRead populates first and then checks that every created
 * item is read. ResetEmail drops the caches and the created objects, and opening an item tweens
 * the scroll view toward it while input is disabled.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Garbenex;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
using UE = UnityEngine;

namespace Garbenex
{
  public class GarbenexMailState : GarbenexPreMissionState {
    [Serializable]
    public class MailContentsDay {
      private static readonly Regex TagFinder =
        new Regex("^\\s*==\\s*(\\w+)\\s*==\\s*$"); // "  == WORD ==  "
      private static readonly Regex StitchFinder =
        new Regex("^\\s*==\\s*(\\w+)\\s*$"); // "  == WORD "
      private static readonly Regex DivertFinder =
        new Regex("^\\s*->\\s*(\\w+)\\s*$"); // "  -> WORD "
      
      private static readonly List<string> ResultsList = new List<string>(4);
      private static readonly StringBuilder ResultBuilder = new StringBuilder();
      
      
      public GarbenexCharacter character;

      [TextArea, HideInInspector]
      public string[] day1;
      [TextArea, HideInInspector]
      public string[] day2;
      [TextArea, HideInInspector]
      public string[] day3;
      [TextArea, HideInInspector]
      public string[] day4;
      [TextArea, HideInInspector]
      public string[] day5;
      [TextArea, HideInInspector]
      public string[] day6;
      [TextArea, HideInInspector]
      public string[] day7;

      /// <summary>
      /// Data serialized under the name day1Twine loads into day0ink, so each earlier name maps to
      /// the field for one day lower.
      /// </summary>
      [UE.Serialization.FormerlySerializedAs("day1Twine")]
      public TextAsset day0ink;
      
      [UE.Serialization.FormerlySerializedAs("day2Twine")]
      public TextAsset day1ink;
      
      [UE.Serialization.FormerlySerializedAs("day3Twine")]
      public TextAsset day2ink;
      
      [UE.Serialization.FormerlySerializedAs("day4Twine")]
      public TextAsset day3ink;
      
      [UE.Serialization.FormerlySerializedAs("day5Twine")]
      public TextAsset day4ink;
      
      [UE.Serialization.FormerlySerializedAs("day6Twine")]
      public TextAsset day5ink;
      
      [UE.Serialization.FormerlySerializedAs("day7Twine")]
      public TextAsset day6ink;
      
      /// <summary>
      /// The only ink field that has no earlier serialized name.
      /// </summary>
      public TextAsset day7ink;

      [SerializeField, TextArea]
      public string[] demoEmails;

      /// <summary>
      /// Indexed by day; a null entry marks a day with no asset, empty text or no chunks, so that
      /// day is not parsed again.
      /// </summary>
      private List<MailTuple[]> cachedChunks = new List<MailTuple[]>();

      /// <summary>
      /// Clearing the cache makes the next GetAllForDay read the text assets again.
      /// </summary>
      public void Reset() {
        cachedChunks.Clear();
      }

      /// <summary>
      /// Any day outside 0 to 7 has no asset and is cached as null.
      /// </summary>
      private TextAsset GetTextAssetForDay(int day) {
        switch (day) {
          case 0: return day0ink;
          case 1: return day1ink;
          case 2: return day2ink;
          case 3: return day3ink;
          case 4: return day4ink;
          case 5: return day5ink;
          case 6: return day6ink;
          case 7: return day7ink;
          default: return null;
        }
      }

      /// <summary>
      /// Returns mail for every day up to and including the given day, not just that day. Example:
      /// with day 0 cached, GetAllForDay(2) takes day 0 from the cache and parses days 1 and 2,
      /// adding one cache entry for each.
      /// </summary>
      public MailTuple[] GetAllForDay(int day) {
        var list = new List<MailTuple>();
        for (int i = 0; i <= day; ++i) {
          // Each uncached day adds exactly one entry, and the loop always starts at day 0, so the
          // cache fills in day order and Count greater than i means day i is done.
          if (this.cachedChunks.Count > i) {
            if (this.cachedChunks[i] == null) { continue; }
            foreach (var tup in this.cachedChunks[i]) {
              list.Add(tup);
            }
            continue;
          }
          var dayStore = GetTextAssetForDay(i);
          if (!dayStore) {
            this.cachedChunks.Add(null);
            continue;
          }

          var content = dayStore.text.Trim();
          if (string.IsNullOrEmpty(content)) {
            this.cachedChunks.Add(null);
            continue;
          }
          
          // Each chunk the parser returns becomes one mail.
          var chunks = TinyInkParser.GetChunkedContent(content, 5);
          if (chunks == null || chunks.Length == 0) {
            this.cachedChunks.Add(null);
            continue;
          }
          var all = new MailTuple[chunks.Length];
          this.cachedChunks.Add(all);

          for (int j = 0; j < chunks.Length; ++j) {
            // The day and position identify the mail; Activate uses them to avoid creating it
            // twice.
            all[j] = new MailTuple(i, j, chunks[j]);
            list.Add(all[j]);
          }
        }

        return list.ToArray();
      }
    }

    [UE.SerializeField]
    private MailContentsDay saturnMail;
    
    [UE.SerializeField]
    private MailContentsDay lunaTerraMail;

    [UE.SerializeField]
    private MailContentsDay PlutoMail;
    
    [UE.SerializeField]
    private ToggleGroup emailToggleGroup;

    [UE.SerializeField]
    private Image buttomSaturnScuzz;

    [UE.SerializeField]
    private UE.GameObject mailSeparatorPrefab;
    [UE.SerializeField]
    private UE.GameObject mailContentPrefab;

    [UE.SerializeField]
    private ScrollRect scrollRect;
    [UE.SerializeField]
    private UE.RectTransform contentRegion;
    /// <summary>
    /// Keys compare by day and index only, so repeated TryPopulate calls find mails already shown.
    /// </summary>
    private Dictionary<MailTuple, MailItemBehaviour> createdMails
      = new Dictionary<MailTuple, MailItemBehaviour>();

    public void ResetEmail() {
      this.saturnMail.Reset();
      this.lunaTerraMail.Reset();
      this.PlutoMail.Reset();
      var childCount = this.contentRegion.childCount;
      // Stops before index 0, so the first child of the content region is kept while all created
      // mails and separators are removed.
      for (int i = childCount - 1; i > 0; --i) {
        UE.Object.Destroy(this.contentRegion.GetChild(i).gameObject);
      }
      this.createdMails.Clear();
    }

    public bool AllRead {
      get {
        // With no store or no chosen character there is no mail, so it counts as all read.
        if (!GarbenexLuaStore.Instance ||
            GarbenexLuaStore.Instance.GetCharacter() == GarbenexCharacter.NONE) {
          return true;
        }
        // Populates first so that mails for the current day are included before the check.
        TryPopulate();
        return this.createdMails.Values.All(m => m.Read);
      }
    }
    
    protected override void Awake() {
      base.Awake();
    }

    protected override void WillShow() {
      if (GarbenexLuaStore.Instance) {
        this.buttomSaturnScuzz.gameObject.SetActive(
          GarbenexLuaStore.Instance.CharacterIsSaturn);
      }
      // Each shown mail is collapsed again before the screen opens.
      foreach (var value in this.createdMails.Values) {
        value.Collapse();
      }

      base.WillShow();
    }

    protected override void DidShow() {
      base.DidShow();
      scrollRect.verticalNormalizedPosition = 0.0f;
      // Restores input in case a selection tween was still running when the screen was left.
      this.scrollRect.GetComponent<CanvasGroup>().interactable = true;
    }

    /// <summary>
    /// Only adds mails; ones already created are skipped, so calling it again after the day
    /// advances adds only the new days.
    /// </summary>
    protected override void TryPopulate() {
      if (!GarbenexLuaStore.Instance ||
          GarbenexLuaStore.Instance.GetCharacter() == GarbenexCharacter.NONE) {
        return;
      }
      var day = GarbenexLuaStore.Instance.CalendarDay;
      var character = GarbenexLuaStore.Instance.GetCharacter();
      if (character == GarbenexCharacter.NONE) return;
      var content = GetContentsForCharacter(character);
      if (content == null) return;
      
      var mails = content.GetAllForDay(day);
      if (mails == null) {
        return;
      }
      
      foreach (var mail in mails) {
        Activate(mail);
      }
    }

    private MailContentsDay GetContentsForCharacter(GarbenexCharacter character) {
      switch (character) {
        case GarbenexCharacter.LunaTerra:
          return this.lunaTerraMail;
        case GarbenexCharacter.Pluto:
          return this.PlutoMail;
        case GarbenexCharacter.Saturn:
          return this.saturnMail;
        default: return null;
      }
    }

    private void Activate(MailTuple mail) {
      if (this.createdMails.ContainsKey(mail)) return;
      // Each mail is created before its separator, so the child just above every mail is the
      // previous mail's separator or the first child that ResetEmail keeps.
      var mailObj = GameObject.Instantiate(this.mailContentPrefab,
        this.contentRegion);
      var separator = GameObject.Instantiate(this.mailSeparatorPrefab,
        this.contentRegion);

      var item = mailObj.GetComponent<MailItemBehaviour>();
      item.OnChangedState += OnItemChangedState;
      var content = mail.content.Trim();
      item.Populate(content, mail.day, mail.index);
      this.createdMails.Add(mail, item);
    }

    private void OnItemChangedState(MailItemBehaviour item, bool on) {
      // Reacts only while this state is current and no transition is running.
      if (GarbenexStateMachine.Instance.State != this) return;
      if (GarbenexStateMachine.Instance.IsTransitioning) return;
      
      if (on) {
        var rt = item.GetComponent<RectTransform>();
        var thisIdx = rt.GetSiblingIndex();
        // Scrolls toward the sibling above the item, so the item must not be the first child of
        // the region.
        var contentChild = rt.parent.GetChild(thisIdx - 1);
        var newPos = this.scrollRect.GetSnapToPositionToBringChildIntoView(
          contentChild.transform as RectTransform);
        // Example: a snap y of 800 on content 1000 high becomes 1250 and is capped at 1000.
        newPos.y += 450f;
        var max = this.scrollRect.content.sizeDelta.y;
        if (newPos.y > max) {
          newPos.y = max;
        }
        // Keeps the horizontal scroll position unchanged.
        newPos.x = scrollRect.content.localPosition.x;
        // Input is blocked during the 0.75 second tween and re-enabled when it completes.
        this.scrollRect.GetComponent<CanvasGroup>().interactable = false;
        LeanTween.value(gameObject, pos => this.scrollRect.content.localPosition = pos, 
            (Vector2)this.scrollRect.content.localPosition, newPos, 0.75f)
            .setEase(LeanTweenType.easeOutQuad).setOnComplete(
              () => { 
                this.scrollRect.GetComponent<CanvasGroup>().interactable = true;
              });
      }
    }
    
    public class MailTuple {
      public int day;
      public int index;
      public string content;
      public MailTuple(int day, int index, string content) {
        this.day = day;
        this.index = index;
        this.content = content;
      }

      /// <summary>
      /// Equality ignores content, so two tuples for the same day and index match whatever their
      /// text.
      /// </summary>
      public override bool Equals(object obj) => obj is MailTuple mail &&
                                                 this.day == mail.day &&
                                                 this.index == mail.index;

      /// <summary>
      /// Combines only day and index, which keeps the hash consistent with Equals.
      /// </summary>
      public override int GetHashCode() {
        var hashCode = 973151280;
        hashCode = hashCode * -1521134295 + this.day.GetHashCode();
        hashCode = hashCode * -1521134295 + this.index.GetHashCode();
        return hashCode;
      }
    }
  }
}
