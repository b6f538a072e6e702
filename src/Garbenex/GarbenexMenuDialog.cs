/*
 * Shows a choice menu on top of the ZalnoFenMenuDialog base, where each option fills a free cached
 * button with a title, a faction subtitle and a faction sprite, and records a
 * GarbenexOptionPayload in livePayloads so the menu can be rebuilt later. The buttonClicked flag
 * lets only one click per menu through. That click reports the faction to GarbenexLuaStore. It
 * then either clears at once or plays a result banner, fades the dialog out and starts the chosen
 * Fungus block. DeferredRestore waits a frame and replays stored payloads through the faction
 * AddOption, with animations and saving switched off. HideResult resets the banner and border
 * alpha whenever an option is added.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
using ZalnoFen.UI;
using System;
using ZalnoFen;

namespace Garbenex {
  [RequireComponent(typeof(Image))]
  [RequireComponent(typeof(CanvasGroup))]
  public class GarbenexMenuDialog : ZalnoFenMenuDialog<GarbenexOptionPayload> {
    /// <summary>
    /// Seconds the whole-dialog fade takes; ClearAnimated uses it for the fade out.
    /// </summary>
    [SerializeField]
    private float fadeInTime = 0.75f;
    /// <summary>
    /// Outline whose alpha BorderAlpha drives; OnButtonClicked hides it while the result banner
    /// shows, and HideResult makes it opaque again.
    /// </summary>
    [SerializeField]
    private UILineRenderer border;

    /// <summary>
    /// Per-faction icons chosen by GetSpriteForFaction; a null entry makes the option show the
    /// button's fallback image instead.
    /// </summary>
    [SerializeField]
    private Sprite celMechSprite;
    [SerializeField]
    private Sprite cradGraceSprite;
    [SerializeField]
    private Sprite memFoundSprite;

    /// <summary>
    /// Container for the post-choice banner; HideResult deactivates it and OnButtonClicked
    /// activates and fades it in.
    /// </summary>
    [SerializeField]
    private CanvasGroup resultRoot;

    [SerializeField]
    private Text resultFactionText;

    [SerializeField]
    private Text resultFactionTagline;

    /// <summary>
    /// Looked up on each access, so the result text object must carry its own CanvasGroup for the
    /// alpha writes to work.
    /// </summary>
    private CanvasGroup ResultFactionTextGroup {
      get {
        return resultFactionText.GetComponent<CanvasGroup>();
      }
    }

    private CanvasGroup ResultFactionTaglineGroup {
      get {
        return resultFactionTagline.GetComponent<CanvasGroup>();
      }
    }

    [SerializeField]
    private Sprite fallbackSprite;

    /// <summary>
    /// The required CanvasGroup on this object, cached in Awake; ClearImmediate and ClearAnimated
    /// fade and disable the whole dialog through it.
    /// </summary>
    private CanvasGroup canvasGroup;

    private LTDescr fadeinDesc;

    /// <summary>
    /// Handle to the running fade-out tween, reset to null when the tween completes.
    /// </summary>
    private LTDescr fadeoutDesc;

    /// <summary>
    /// The group is fetched before base.Awake, so it is already set when the base setup runs.
    /// </summary>
    protected override void Awake() {
      this.canvasGroup = GetComponent<CanvasGroup>();

      base.Awake();
    }

    /// <summary>
    /// Returns the dialog to its option-list look: the banner and its two text groups go
    /// transparent, the banner is deactivated and the border is made opaque.
    /// </summary>
    private void HideResult() {
      this.resultRoot.alpha = 0f;
      this.resultRoot.gameObject.SetActive(false);
      ResultFactionTextGroup.alpha = 0f;
      ResultFactionTaglineGroup.alpha = 0f;
      this.BorderAlpha = 1f;
    }

    public override bool AddOption(string text, bool interactable, Fungus.Block targetBlock) {
      return base.AddOption(text, interactable, targetBlock);
    }

    /// <summary>
    /// Builds the button through the faction overload and passes it to the base OptionAdded; that
    /// button is null when every cached button is already active.
    /// </summary>
    public bool AddOption(string text, bool interactable, Fungus.Block targetBlock, GarbenexFaction faction) {
      return OptionAdded(AddOptionInternal(text, interactable, targetBlock, faction));
    }

    /// <summary>
    /// Prepares the next free button for an option with no faction by hiding its faction image and
    /// subtitle and making it opaque, then lets the base fill it in; if no button is free, only the
    /// base call runs.
    /// </summary>
    protected override UnityEngine.UI.Button AddOptionInternal(string text, bool interactable, Fungus.Block targetBlock) {
      this.HideResult();
      var nextButton = GetNextButton();
      if (nextButton) {
        // Buttons without a ChoiceButtonDescription skip the hiding step.
        var desc = nextButton.GetComponent<ChoiceButtonDescription>();
        if (desc) {
          desc.factionImage.gameObject.SetActive(false);
          desc.subTitleText.gameObject.SetActive(false);
        }

        nextButton.GetComponent<CanvasGroup>().alpha = 1f;
      }

      return base.AddOptionInternal(text, interactable, targetBlock);
    }

    /// <summary>
    /// Claims the first inactive cached button and stores its index i in the payload; returns null
    /// and records nothing when all cached buttons are active.
    /// </summary>
    protected virtual UnityEngine.UI.Button AddOptionInternal(string text, bool interactable, Fungus.Block targetBlock, GarbenexFaction faction) {
      this.HideResult();

      for (int i = 0; i < this.cachedButtons.Length; ++i) {
        var currentButton = this.cachedButtons[i];
        if (!currentButton.gameObject.activeSelf) {
          var desc = currentButton.GetComponent<ChoiceButtonDescription>();

          currentButton.gameObject.SetActive(true);
          currentButton.interactable = interactable;
          currentButton.GetComponent<CanvasGroup>().alpha = 1f;
          // Focus moves to this button only when no cached button already holds the EventSystem
          // selection, so the first interactable option added keeps it.
          if (interactable && this.autoSelectFirstButton) {
            if (!this.cachedButtons.Select(x => x.gameObject).Contains(EventSystem.current.currentSelectedGameObject)) {
              EventSystem.current.SetSelectedGameObject(currentButton.gameObject);
            }
          }

          // An option is loyal when its faction matches the current character: Pluto with
          // CradlesGraces, LunaTerra with MemorialFoundation, Saturn with CelestialMechanics; with
          // no GarbenexLuaStore it is false.
          bool loyal = GarbenexLuaStore.Instance ? ((GarbenexLuaStore.Instance.CharacterIsPluto && faction == GarbenexFaction.CradlesGraces) || (GarbenexLuaStore.Instance.CharacterIsLunaTerra && faction == GarbenexFaction.MemorialFoundation) || (GarbenexLuaStore.Instance.CharacterIsSaturn && faction == GarbenexFaction.CelestialMechanics)) : false;

          if (desc.titleText != null) {
            desc.titleText.text = text;
          }

          if (desc.subTitleText != null) {
            desc.subTitleText.gameObject.SetActive(true);
            desc.subTitleText.color = Color.black;
            var subtitleString = this.GetSubtitleString(faction);
            if (!string.IsNullOrEmpty(subtitleString)) {
              // The bold prefix is left off when there is no GarbenexLuaStore or the scene is
              // named SPECIAL; elsewhere a Pluto player sees a CradlesGraces option as "[LOYAL]
              // Outcome favors Cradle’s Graces".
              if (!GarbenexLuaStore.Instance || base.gameObject.scene.name == "SPECIAL") {
                desc.subTitleText.text = subtitleString;
              } else {
                desc.subTitleText.text = (loyal ? "<b>[LOYAL] </b>" : "<b>[BETRAY] </b>") + subtitleString;
              }
            } else {
              desc.subTitleText.text = string.Empty;
            }
          }

          // A faction with no assigned sprite shows the fallback image, so a description with a
          // faction image also needs fallbackImage set.
          if (desc.factionImage != null) {
            var factionSprite = GetSpriteForFaction(faction);
            if (factionSprite) {
              desc.fallbackImage.gameObject.SetActive(false);
              desc.factionImage.gameObject.SetActive(true);
              desc.factionImage.sprite = factionSprite;
            } else {
              desc.fallbackImage.gameObject.SetActive(true);
              desc.factionImage.gameObject.SetActive(false);
            }
          }

          // Through the buttonClicked guard only the first click counts; StopAllCoroutines halts
          // any coroutine already running on this dialog before the result sequence starts.
          currentButton.onClick.AddListener(() => {
            if (this.buttonClicked) {
              return;
            }
            this.buttonClicked = true;

            this.StopAllCoroutines();
            this.StartCoroutine(OnButtonClicked(targetBlock, faction));
          });
          // Records the option for save and restore; a null target block is stored as a null name.
          livePayloads.Add(new GarbenexOptionPayload(i, text, interactable, targetBlock != null ? targetBlock.BlockName : null, faction));
          addedCount++;
          return currentButton;
        }
      }

      return null;
    }

    /// <summary>
    /// Runs the chosen option: unlocks the decision achievement, tells GarbenexLuaStore which
    /// faction was picked, drops UI focus, shows the outcome, then hands control to the target
    /// block.
    /// </summary>
    protected virtual IEnumerator OnButtonClicked(Fungus.Block block, GarbenexFaction faction) {
      GarbenexStateMachine.Instance.UnlockAchievement("GARBENEX_DECISION");

      if (GarbenexLuaStore.Instance) {
        switch (faction) {
          case GarbenexFaction.CradlesGraces:
            GarbenexLuaStore.Instance.SelectedCG();
            break;
          case GarbenexFaction.CelestialMechanics:
            GarbenexLuaStore.Instance.SelectedCM();
            break;
          case GarbenexFaction.MemorialFoundation:
            GarbenexLuaStore.Instance.SelectedMF();
            break;
        }
      }

      EventSystem.current.SetSelectedGameObject(null);

      // With animations suppressed the dialog clears at once and the banner is skipped.
      if (this.SuppressAnimations) {
        ClearImmediate();
      } else {
        var resultText = this.GetResultText(faction);
        var resultQuote = this.GetResultFactionQuote(faction);
        // For a known faction the banner takes 0.25 s to fade in, pauses 0.25 s, shows the title,
        // waits 0.15 s, shows the tagline, hides buttons and border and holds 2 s, about 2.65 s
        // before the fade out; other faction values give an empty text and go straight to the fade
        // out.
        if (!string.IsNullOrEmpty(resultText)) {
          this.resultFactionText.text = resultText;
          this.resultFactionTagline.text = resultQuote;

          this.ResultFactionTextGroup.alpha = 0f;
          this.ResultFactionTaglineGroup.alpha = 0f;
          resultRoot.alpha = 0f;
          this.resultRoot.gameObject.SetActive(true);

          yield return LeanTween.value(this.gameObject, f => {
            resultRoot.alpha = f;
          }, 0f, 1f, 0.25f).GetEnumerator();

          yield return new WaitForSeconds(0.25f);

          this.ResultFactionTextGroup.alpha = 1f;

          yield return new WaitForSeconds(0.15f);

          this.ResultFactionTaglineGroup.alpha = 1f;

          foreach (var button in this.cachedButtons) {
            button.GetComponent<CanvasGroup>().alpha = 0f;
          }

          this.BorderAlpha = 0f;

          yield return new WaitForSeconds(2f);
        }

        yield return ClearAnimated();
      }

      // The dialog is deactivated before the block runs, so the block is started on the Flowchart,
      // because coroutines on an inactive GameObject stop.
      if (block != null) {
        var flowchart = block.GetFlowchart();
        this.gameObject.SetActive(false);
        yield return flowchart.StartCoroutine(this.CallBlock(block));
      }
    }

    /// <summary>
    /// Waits for the end of the frame, then rebuilds only if the scene has a Flowchart; otherwise
    /// it logs an error and stops.
    /// </summary>
    protected override IEnumerator DeferredRestore(IList<GarbenexOptionPayload> payloads) {
      yield return new WaitForEndOfFrame();
      var flowchart = GarbenexGameScene.Instance.Flowchart;
      if (!flowchart) {
        Debug.LogError("Couldn't thaw MenuDialog as no Flowchart was present?!");
        yield break;
      }

      this.ActualRestore(payloads);
    }

    /// <summary>
    /// Clears the menu and re-adds each payload with animations and saving off, so a restore
    /// neither plays effects nor writes the save; SuppressSave gets its old value back, while
    /// SuppressAnimations ends as false.
    /// </summary>
    private void ActualRestore(IList<GarbenexOptionPayload> payloads) {
      var flowchart = GarbenexGameScene.Instance.Flowchart;
      this.ClearImmediate();
      this.SuppressAnimations = true;
      bool oldSaveSuppress = this.SuppressSave;
      {
        this.SuppressSave = true;

        for (int i = 0; i < payloads.Count; ++i) {
          var payload = payloads[i];
          var targetBlock = flowchart.FindBlock(payload.targetBlockName);
          // Payloads whose block name is not found are logged and skipped, so the rebuilt menu can
          // hold fewer options than were saved.
          if (targetBlock) {
            this.AddOption(payload.text, payload.interactable, targetBlock, payload.faction);
          } else {
            Debug.LogError("Couldn't resolve Block with name " + payload.targetBlockName);
          }
        }
      }
      this.SuppressSave = oldSaveSuppress;
      this.SuppressAnimations = false;
    }

    /// <summary>
    /// Buttons appear with no entry animation.
    /// </summary>
    protected override IEnumerator AnimateButtonEntry(UnityEngine.UI.Button button, int buttonNumber) {
      yield break;
    }

    /// <summary>
    /// Gives the first inactive cached button, or null when all are in use.
    /// </summary>
    protected virtual UnityEngine.UI.Button GetNextButton() {
      for (int i = 0; i < this.cachedButtons.Length; ++i) {
        var currentButton = this.cachedButtons[i];
        if (!currentButton.gameObject.activeSelf) {
          return currentButton;
        }
      }

      return null;
    }

    private UnityEngine.Sprite GetSpriteForFaction(GarbenexFaction faction) {
      switch (faction) {
        case GarbenexFaction.CelestialMechanics:
          return this.celMechSprite;
        case GarbenexFaction.CradlesGraces:
          return this.cradGraceSprite;
        case GarbenexFaction.MemorialFoundation:
          return this.memFoundSprite;
      }

      return null;
    }

    /// <summary>
    /// Other faction values give an empty string, which AddOptionInternal shows as an empty
    /// subtitle.
    /// </summary>
    private string GetSubtitleString(GarbenexFaction faction) {
      switch (faction) {
        case GarbenexFaction.CelestialMechanics:
          return "Outcome favors Celestial Mechanics";
        case GarbenexFaction.CradlesGraces:
          return "Outcome favors Cradle’s Graces";
        case GarbenexFaction.MemorialFoundation:
          return "Outcome favors Memorial Foundation";
      }

      return string.Empty;
    }

    /// <summary>
    /// An empty result for other factions makes OnButtonClicked skip the banner.
    /// </summary>
    private string GetResultText(GarbenexFaction faction) {
      switch (faction) {
        case GarbenexFaction.CelestialMechanics:
          return "Celestial Mechanics advances";
        case GarbenexFaction.CradlesGraces:
          return "Cradle’s Graces advances";
        case GarbenexFaction.MemorialFoundation:
          return "Memorial Foundation advances";
      }

      return string.Empty;
    }

    private string GetResultFactionQuote(GarbenexFaction faction) {
      switch (faction) {
        case GarbenexFaction.CelestialMechanics:
          return "Opening futures, closing pasts.";
        case GarbenexFaction.CradlesGraces:
          return "Thankful for our Cradle’s Graces, but we're not coming back.";
        case GarbenexFaction.MemorialFoundation:
          return "Never forgotten, every story told.";
      }

      return string.Empty;
    }

    /// <summary>
    /// After the base clear, the whole dialog is made transparent and stops taking input and
    /// blocking raycasts.
    /// </summary>
    protected override void ClearImmediate() {
      base.ClearImmediate();
      this.canvasGroup.alpha = 0f;
      this.canvasGroup.interactable = false;
      this.canvasGroup.blocksRaycasts = false;
    }

    /// <summary>
    /// The fade out takes fadeInTime; the full clear runs only when the tween completes.
    /// </summary>
    protected override IEnumerator ClearAnimated() {
      // Tweens the dialog CanvasGroup from 1 to 0; OnButtonClicked waits on the returned
      // enumerator before it calls the block.
      this.fadeoutDesc = LeanTween.value(this.gameObject, f => {
        this.canvasGroup.alpha = f;
      }, 1f, 0f, this.fadeInTime).setOnComplete(() => {
        this.fadeoutDesc = null;
        this.ClearImmediate();
      });
      return this.fadeoutDesc.GetEnumerator();
    }

    /// <summary>
    /// Color is a struct, so the copy is edited and written back whole; only the alpha changes, RGB
    /// stays as it was.
    /// </summary>
    private float BorderAlpha {
      get {
        return this.border.color.a;
      }
      set {
        var color = this.border.color;
        color.a = value;

        this.border.color = color;
      }
    }
  }
}
