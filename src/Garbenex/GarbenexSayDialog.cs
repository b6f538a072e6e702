/*
 * Adapts the Fungus say dialog. Setting a speaker updates the shared speakingCharacter, dims the
 * other characters on stages that dim portraits, and shows the name text. Showing the name also
 * tells PilotActor who is speaking. LateUpdate shows the continue button only while the writer
 * waits for input.
 */
using Fungus;
using ZalnoFen;
using UnityEngine;
using UnityEngine.UI.Extensions;
using UnityEngine.UI;
using System;

namespace Garbenex {
  public class GarbenexSayDialog : ZalnoFen.SayDialog {
    [SerializeField]
    private Animator backingAnimator;
    [SerializeField]
    private Image backingImage;

    /// <summary>
    /// A null character hides the portrait and name and clears the shared speaker.
    /// </summary>
    public override void SetCharacter(Character character) {
      if (character == null) {
        if (this.characterImage != null) {
          this.characterImage.gameObject.SetActive(false);
        }

        if (this.nameText != null) {
          this.nameText.gameObject.SetActive(false);
          this.nameText.text = string.Empty;
        }

        Fungus.SayDialog.speakingCharacter = null;
      } else {
        var oldSpeaking = speakingCharacter;
        Fungus.SayDialog.speakingCharacter = character;

        var stages = Stage.ActiveStages;
        for (int i = 0; i < stages.Count; ++i) {
          var stage = stages[i];
          if (stage.DimPortraits) {
            var chars = stage.CharactersOnStage;
            for (int j = 0; j < chars.Count; ++j) {
              var currentChar = chars[j];
              // Dimming is redone only when the speaker changes; when the same character speaks
              // twice, the stage dimming is left as it is.
              if (oldSpeaking != Fungus.SayDialog.speakingCharacter) {
                if (currentChar != null && !currentChar.Equals(speakingCharacter)) {
                  stage.SetDimmed(currentChar, true);
                } else {
                  stage.SetDimmed(currentChar, false);
                }
              }
            }
          }
        }

        // Set the character name
        var charName = character.NameText;
        this.SetCharacterName(charName, character.NameColor);
      }
    }

    /// <summary>
    /// An empty name hides the label and marks no pilot speaking; without any name text, PilotActor
    /// is marked silent whatever the name.
    /// </summary>
    public override void SetCharacterName(string name, Color color) {
      if (this.nameText != null) {
        if (string.IsNullOrEmpty(name)) {
          this.lastCharName = string.Empty;
          PilotActor.MarkNoPilotSpeaking();
          this.nameText.gameObject.SetActive(false);
        } else {
          this.nameText.gameObject.SetActive(true);

          var subbed = this.stringSubstituter.SubstituteStrings(name);
          this.nameText.text = subbed;
          this.nameText.color = color;

          // Compares the raw name, not the substituted one, so repeated lines by one speaker
          // notify PilotActor only once.
          if (name != this.lastCharName) {
            this.lastCharName = name;
            PilotActor.MarkPilotSpeaking(this.lastCharName);
          }
        }
      } else {
        PilotActor.MarkNoPilotSpeaking();
      }
    }

    private string lastCharName;

    public override void Say(string text, bool clearPrevious, bool waitForInput, bool fadeWhenDone, bool stopVoiceover, AudioClip voiceOverClip, Action onComplete) {
      base.Say(text, clearPrevious, waitForInput, fadeWhenDone, stopVoiceover, voiceOverClip, onComplete);
    }

    /// <summary>
    /// Replaces the base LateUpdate; alpha and the continue button are updated only in play mode.
    /// </summary>
    protected override void LateUpdate() { 
      if (Application.isPlaying) {
        this.UpdateAlpha();
        if (this.continueButton != null) {
          this.continueButton.gameObject.SetActive(this.GetWriter().IsWaitingForInput);
        }
      }
    }
  }
}
