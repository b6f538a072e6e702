using System;
using UnityEngine;
using Fungus;

namespace ZalnoFen
{
    [CommandInfo("_ZalnoFen",
                 "Say",
                 "Say command, but with that zalnofen flair.")]
    [AddComponentMenu("")]
    [ExecuteInEditMode]
    public class SayCommand : Say, ILocalizable, IWaitCommand, ITerminatable
    {
        [Tooltip("Was this say command associated with a different i18n key?")]
        public string overrideLocalizationKey;

        [Tooltip("Does this say block a number of other long-running actions (like moves or fades)?")]
        public bool isSentinel = true;

        [Tooltip("Can this command be terminated early by a click?")]
        [HideInInspector]
        public bool allowEarlyTerminate = true;

        public BooleanData addToLogRoll = new BooleanData(true);

        // Used to indicate that the last say extended the previous say; this allows scripts to avoid
        // doing Narrative Artist shenanigans (which can be buggy).
        public static bool lastSayWasExtend = false;

        public string StoryText
        {
            get => storyText;
            set => storyText = value;
        }

        public bool Waiting => this.IsWaiting();
        public bool Terminated => this.IsTerminated();

        public override void OnEnter()
        {
            // The flags live in static sets keyed by command, so entries left from an earlier run
            // must be cleared before this one.
            this.ClearTerminated();
            this.ClearWaiting();

            // Halt if we are not meant to show this line
            if (!showAlways && executionCount >= showCount) {
                Continue();
                return;
            }

            // Counted only when the line is actually shown; skipped runs do not increase it.
            executionCount++;

            // Hacky, but we're basically spot-patching in the relevant SayDialogOverride 
            // for the current character
            if (character != null && character.SetSayDialog != null) {
                SayDialog.ActiveSayDialog = character.SetSayDialog;
            }
            // Applied after the character's dialog so an explicit dialog on this command wins.
            if (setSayDialog != null) {
                SayDialog.ActiveSayDialog = setSayDialog;
            }

            var sayDialog = SayDialog.GetSayDialog();
            if (sayDialog == null) {
                // No active Say Dialog found, so skip executing this Say command
                Continue();
                return;
            }

            var flowchart = GetFlowchart();
            sayDialog.gameObject.SetActive(true);
            sayDialog.SetCharacter(character);
            sayDialog.SetCharacterImage(portrait);

            var content = storyText;
            if (character && character.gameObject.name == "Narrator") {
                // Fix italics on the narrator
                content = "{i}" + content + "{/i}";
            }

            // Context Variables
            foreach (var customTag in CustomTag.activeCustomTags) {
                content = content.Replace(customTag.TagStartSymbol, customTag.ReplaceTagStartWith);
                // End symbols are replaced only when both end strings are non-empty;
                // String.Replace throws on an empty old value.
                if (customTag.TagEndSymbol != String.Empty && customTag.ReplaceTagEndWith != String.Empty) {
                    content = content.Replace(customTag.TagEndSymbol, customTag.ReplaceTagEndWith);
                }
            }

            var subbedText = flowchart.SubstituteVariables(content);
            // Set before ProcessText so an override can read this line's value.
            lastSayWasExtend = extendPrevious;
            // Hook for subclasses; the base returns the text unchanged, and waitForInput is always
            // passed as false.
            subbedText = ProcessText(subbedText, !extendPrevious, false, fadeWhenDone, stopVoiceover, voiceOverClip);

            // If we are extending the previous dialog, use the same writer
            bool clearText = !extendPrevious;
            sayDialog.Say(subbedText, clearText, false, fadeWhenDone, stopVoiceover, voiceOverClip, () =>
            {
                // Runs when writing finishes. A line that is neither a sentinel nor waiting for a
                // click continues straight away. Otherwise WaitForComplete waits for other running
                // commands and, if needed, a Terminate.
                if (!isSentinel && !waitForClick) {
                    this.SignalCommandComplete();
                    Continue();
                } else {
                    StartCoroutine(this.WaitForComplete(waitForClick));
                }
            });

            // We signal that we've started
            this.SignalCommandStarted();
        }

        protected virtual string ProcessText(string text, bool clearPrevious, bool waitForInput, bool fadeWhenDone, bool stopVoiceover, AudioClip voiceOverClip)
        {
            return text;
        }

        /// <summary>
        /// Gets the standard localization Id for this command. Only works if this Command is in a block in a Flowchart.
        /// </summary>
        public override string GetStringId()
        {
            if (!string.IsNullOrEmpty(overrideLocalizationKey))
            {
                return overrideLocalizationKey;
            }

            // Default key has the form SAY.<flowchart id>.<item id>; a non-empty override always
            // wins.
            return "SAY." + GetFlowchartLocalizationId() + "." + this.itemId;
        }

        public override void OnReset()
        {
            // Static flags outlive the command's own state, so reset clears them too.
            this.ClearTerminated();
            this.ClearWaiting();

            base.OnReset();
        }

        public override string GetSummary()
        {
            // The "> " prefix marks sentinel lines in the editor list.
            var sentinelChar = isSentinel ? "> " : string.Empty;
            return sentinelChar + base.GetSummary();
        }

        public virtual void Terminate()
        {
            // Only sets the flag; the click wait in WaitForComplete polls it to end.
            this.MarkTerminated();
        }

        /// <summary>
        /// Always true, so a click may end this line's wait at any time.
        /// </summary>
        public virtual bool MayTerminate => true;
    }
}
