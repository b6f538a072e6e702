/*
 * Runs the title screen as a state. Enter clears the Lua store, the mail and the log and resets
 * the time scale. It then lifts any fade-to-black and fades in the backgrounds, the logo, the
 * backing and staggered buttons before enabling input. Update counts idle time, resetting it on
 * any button press, move input or change of selection, and moves to the trailer after
 * attractModeWaitTime seconds, or at once when the inspector flag is set. Exit fades music and
 * screen to black for the trailer, fades only buttons and backing for the credits, and otherwise
 * hides the menu; each button handler requests a transition to another state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Garbenex;
using InControl;
using ZalnoFen;
using ZalnoFen.Audio;
using ZalnoFen.StateMachine;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
using UE = UnityEngine;

namespace Garbenex
{
  public class GarbenexMainMenuState : GarbenexPreMissionState {
    [UE.SerializeField]
    private TextAsset versionTextAsset;
    [UE.SerializeField]
    private UE.UI.Text versionText;
    
    [UE.SerializeField]
    private UE.UI.Image backingImage;
    [UE.SerializeField]
    private UE.UI.Image logoImage;

    [UE.SerializeField]
    private CanvasGroup buttonCanvas;

    [UE.SerializeField]
    private CanvasGroup newGameRoot;
    [UE.SerializeField]
    private CanvasGroup resumeRoot;
    [UE.SerializeField]
    private CanvasGroup missionSelectRoot;
    [UE.SerializeField]
    private CanvasGroup optionsRoot;
    [UE.SerializeField]
    private CanvasGroup creditsRoot;
    [UE.SerializeField]
    private CanvasGroup exitRoot;
    
    [UE.SerializeField]
    private float attractModeWaitTime = 90f;

    private bool runAttractMode = true;
    [UE.SerializeField]
    private bool forceAttractModeTransition;

    private float timer;

    private CanvasGroup[] buttonGroups;
    private UE.GameObject lastKnownGameObject;
    
    protected override void Awake() {
      base.Awake();
      // This order sets the fade-in stagger; missionSelectRoot is not included and is hidden on
      // Enter.
      buttonGroups = new[] {
        this.newGameRoot, this.resumeRoot, this.optionsRoot, this.creditsRoot,
        this.exitRoot,
      };
    }

    public override IEnumerator Enter(IAsyncState lastState) {
      if (versionTextAsset && versionText) {
        versionText.text = "BUILD: " + versionTextAsset.text.Trim();
      }
      
      timer = 0f;
      // When the trailer was cut short, its exit has to finish before the menu resets shared
      // state.
      if (lastState == GarbenexStateMachine.Instance.TrailerState &&
          GarbenexStateMachine.Instance.TrailerState.TerminatedEarly) {
        yield return GarbenexStateMachine.Instance.WaitForLastStateExit();
      }

      timer = 0.0f;
      // Game data is wiped each time the menu is entered, so a new game or a load starts from
      // empty state.
      if (GarbenexLuaStore.Instance) {
        GarbenexLuaStore.Instance.Clear();
      }
      GarbenexStateMachine.Instance.MailState.ResetEmail();
      GarbenexStateMachine.Instance.LogRollState.Clear();
      Time.timeScale = 1f;
      this.missionSelectRoot.gameObject.SetActive(false);
      if (GarbenexStateMachine.Instance.FadeToBlackTransition.IsIn) {
        yield return GarbenexStateMachine.Instance.FadeToBlackTransition.RunOut()
          .GetEnumerator();
      }
      LogoAlpha = 0f;
      SetAllButtonAlpha(0f);
      this.buttonCanvas.alpha = 1f;
      BackingAlpha = 0f;
      gameObject.SetActive(true);
      // Leaving for the credits keeps the menu object active and its background in place, so
      // coming back skips the background transition.
      if (!(lastState is GarbenexCreditsState)) {
        yield return ApplyBackgrounds(0.88888f);
      }
      yield return LeanTween.value(
        gameObject, v => LogoAlpha = v, 0f, 1f, 0.5f).GetEnumerator();
      // The button fades start here and run during the 0.5 second wait and the backing fade; the
      // final yield waits for all of them.
      var composite = DoStaggeredFades();
      yield return new WaitForSeconds(0.5f);
      yield return FadeInBacking();
      yield return composite;
      EnableInteraction();
    }

    public TerminableYieldInstruction FadeInBacking() {
      var cg = this.backingImage.GetComponent<CanvasGroup>();
      // Returns an already completed instruction when the backing is fully opaque, so no tween is
      // started.
      if (Mathf.Approximately(cg.alpha, 1f)) {
        return TerminableYieldInstruction.Complete;
      }
      return new LeanTweenYieldInstruction(LeanTween.value(
          gameObject, f => cg.alpha = f, 0f, 1f, 0.5f), justIgnore: true);
    }

    public CompositeTerminableInstruction DoStaggeredFades() {
      var delay = 0f;
      // ToArray runs this lambda once per group in order, so the delays are 0, 0.25, 0.5, 0.75 and
      // 1.0 seconds, and the last button is fully visible after 1.5 seconds.
      var all = buttonGroups.Select(group => {
        var descr = LeanTween.value(gameObject, f => group.alpha = f, 
            0f, 1f, 0.5f).setDelay(delay);
        delay += 0.25f;
        return new LeanTweenYieldInstruction(descr, justIgnore: true);
      });
      return new CompositeTerminableInstruction(all.ToArray());
    }

    public override IEnumerator Exit(IAsyncState nextState) {
      DisableInteraction();
      // Music and drone fade out over the same 0.75 seconds while the screen fades to black.
      if (nextState == GarbenexStateMachine.Instance.TrailerState) {
        var bgmConductor = Conductor.GetByName("BGM");
        var droneConductor = Conductor.GetByName("Drone");
        bgmConductor.StopAll(0.75f, LeanTweenType.easeInQuad);
        droneConductor.StopAll(0.75f, LeanTweenType.easeInQuad);

        yield return GarbenexStateMachine.Instance.FadeToBlackTransition.RunIn()
          .GetEnumerator();
        gameObject.SetActive(false);
      } else if (nextState != GarbenexStateMachine.Instance.CreditsState) {
        gameObject.SetActive(false);
      } else {
        // For the credits, buttons and backing fade from 1 to 0 over 0.5 seconds while the menu
        // object stays active.
        yield return LeanTween.value(
          GarbenexStateMachine.Instance.gameObject, f => 
            buttonCanvas.alpha = BackingAlpha = f, 1f, 0f, 0.5f)
          .GetEnumerator();
      }
    }

    public override void Update() {
      // Idle time is not counted during transitions.
      if (GarbenexStateMachine.Instance.IsTransitioning) { return; }
      timer += Time.deltaTime;
      var module
        = EventSystem.current.currentInputModule as InControlInputModule;
      
      // Any input or selection change restarts the idle countdown.
      if (module.Device.AnyButtonWasPressed || module.MoveAction.HasChanged
        || EventSystem.current.currentSelectedGameObject != lastKnownGameObject) {
        lastKnownGameObject = EventSystem.current.currentSelectedGameObject;
        timer = 0.0f;
      }

      if (forceAttractModeTransition
          || (this.runAttractMode && timer > attractModeWaitTime)) {
        forceAttractModeTransition = false;
        GarbenexStateMachine.Instance
          .TransitionToState(GarbenexStateMachine.Instance.TrailerState);
      }
    }

    public Image LogoImage { get { return this.logoImage; } }

    public virtual void OnNewGame() {
      // The Lua store is set up before character selection on a new game.
      GarbenexLuaStore.Instance.BootstrapIfNeeded();
      GarbenexStateMachine.Instance.TransitionToState(
        GarbenexStateMachine.Instance.CharacterSelectState);
    }

    public virtual void OnDebugMissionPicker() {
      GarbenexStateMachine.Instance.TransitionToState(
        GarbenexStateMachine.Instance.DebugSceneSelectState);
    }

    public virtual void OnResume() {
      // The save screen is put into load mode before the transition, so it opens for loading.
      GarbenexStateMachine.Instance.SaveLoadState.PrepForMode(
        GarbenexSaveLoadState.DataMode.Load);
      GarbenexStateMachine.Instance.TransitionToState(
        GarbenexStateMachine.Instance.SaveLoadState);
    }

    public virtual void OnOptions() {
      GarbenexStateMachine.Instance.TransitionToState(
        GarbenexStateMachine.Instance.OptionsState, false);
    }

    public virtual void OnCredits() {
      GarbenexStateMachine.Instance.TransitionToState(
        GarbenexStateMachine.Instance.CreditsState);
    }

    public virtual void OnExit() {
      Application.Quit();
    }

    protected override Coroutine ApplyBackgrounds(float duration) {
      // Moves the shared backgrounds to the "generic" set over the given duration.
      return backgrounds.StartCoroutine(backgrounds.TransitionToAsync(

        "generic", duration, LeanTweenType.easeInQuad, 
        LeanTweenType.easeOutQuad, 0f));
    }

    public float BackingAlpha {
      get { return backingImage.GetComponent<CanvasGroup>().alpha; }
      set { backingImage.GetComponent<CanvasGroup>().alpha = value; }
    }

    public float LogoAlpha {
      get { return logoImage.GetComponent<CanvasGroup>().alpha; }
      set { logoImage.GetComponent<CanvasGroup>().alpha = value; }
    }

    private void SetAllButtonAlpha(float value) {
      foreach (var buttonGroup in this.buttonGroups) {
        buttonGroup.alpha = value;
      }
    }
  }
}
