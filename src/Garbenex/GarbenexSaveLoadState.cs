/*
 * Drives a save/load screen as a state of the Garbenex state machine. Populate fills the title,
 * message and slot labels from SaveDepot whenever the screen populates or its mode changes while
 * shown. The click handlers then save to or load from a slot name derived from the button index. A
 * busy flag, set as soon as a transition or load starts and cleared on Enter, works with
 * AcceptingInput so that a second click or the cancel key cannot start another transition. The
 * state it was entered from is remembered, so Back and a successful save return there.
 */
using System.Collections;
using System.Collections.Generic;
using ZalnoFen;
using ZalnoFen.Serialization;
using ZalnoFen.StateMachine;
using UnityEngine;
using UnityEngine.UI;

namespace Garbenex {
    /// <summary>
    /// Save/load screen. Each slot button shows what its save holds. In Save mode a slot saves
    /// there and returns to the screen this one was opened from; in Load mode it loads through the
    /// loading state. A slot with nothing to load is refused with a message and nothing changes.
    /// Back returns to the screen this one was opened from.
    /// </summary>
    public class GarbenexSaveLoadState : GarbenexPreMissionState {

        public enum DataMode {
            Save,
            Load
        }

        [SerializeField] private Text titleText;
        [SerializeField] private Text messageText;
        [SerializeField] private Button[] slotButtons = new Button[0];
        /// <summary>
        /// The game scene's save on quit, which the menu dialog also writes whenever a choice
        /// appears; it can be loaded, not saved to.
        /// </summary>
        [SerializeField] private Button autosaveButton;

        private DataMode mode = DataMode.Load;
        /// <summary>
        /// Set on each Enter from another state; a null last state leaves it null, and ReturnState
        /// then falls back to the main menu.
        /// </summary>
        private IAsyncState returnState;
        private bool busy;

        public DataMode Mode {
            get { return mode; }
        }

        public string Message {
            get { return messageText ? messageText.text : string.Empty; }
        }

        public void PrepForMode(DataMode mode) {
            this.mode = mode;
            // A hidden screen is not refilled here; its labels are filled later through
            // TryPopulate instead.
            if (gameObject.activeInHierarchy) {
                Populate();
            }
        }

        private static string GetSlotName(int index) {
            // Index 0 maps to "slot1" and index 2 to "slot3"; the same names are used for labels,
            // saving and loading.
            return "slot" + (index + 1);
        }

        public override IEnumerator Enter(IAsyncState lastState) {
            // Re-entering from itself keeps the earlier return target, so Back does not lead back
            // to this screen.
            if (lastState != this) {
                returnState = lastState;
            }
            busy = false;
            return base.Enter(lastState);
        }

        public override void Update() {
            base.Update();
            if (GarbenexStateMachine.Instance.State == this &&
                !GarbenexStateMachine.Instance.IsTransitioning &&
                CancelPressed) {
                OnBackClicked();
            }
        }

        protected override void TryPopulate() {
            base.TryPopulate();
            Populate();
        }

        private void Populate() {
            if (titleText) {
                titleText.text = mode == DataMode.Save ? "SAVE GAME" : "LOAD GAME";
            }
            SetMessage(string.Empty);

            // Load lists only the slots that hold a save.
            for (int i = 0; i < slotButtons.Length; ++i) {
                if (slotButtons[i]) {
                    // In Save mode every slot button is shown, empty ones included, so a new save
                    // can go there; labels are still set on hidden buttons.
                    slotButtons[i].gameObject.SetActive(mode == DataMode.Save || HasSave(GetSlotName(i)));
                }
                SetSlotLabel(slotButtons[i], (i + 1) + ". ", GetSlotName(i));
            }
            if (autosaveButton) {
                // The autosave button appears only in Load mode and only when the autosave exists.
                autosaveButton.gameObject.SetActive(mode == DataMode.Load && HasSave(GameScene.AutosaveName));
                SetSlotLabel(autosaveButton, "AUTO. ", GameScene.AutosaveName);
            }
        }

        private static bool HasSave(string saveName) {
            return SaveDepot.Instance && SaveDepot.Instance.HasSave(saveName);
        }

        private void SetSlotLabel(Button button, string prefix, string saveName) {
            if (!button) {
                return;
            }
            var label = button.GetComponentInChildren<Text>(true);
            if (label) {
                label.text = prefix + DescribeSave(saveName);
            }
        }

        /// <summary>
        /// The saved description and the local save time, or "Empty".
        /// </summary>
        private static string DescribeSave(string saveName) {
            var depot = SaveDepot.Instance;
            if (!depot || !depot.HasSave(saveName)) {
                return "Empty";
            }
            var description = depot.GetDescription(saveName);
            if (string.IsNullOrEmpty(description)) {
                description = "Saved game";
            }
            // The stored UTC time is converted to the machine's local time, so the hour shown
            // depends on the player's time zone.
            var time = depot.GetSaveTimeUtc(saveName);
            if (time.HasValue) {
                description += " (" + time.Value.ToLocalTime().ToString("yyyy-MM-dd HH:mm") + ")";
            }
            return description;
        }

        public void OnSlotClicked(int index) {
            if (!AcceptingInput) {
                return;
            }
            // The index comes from the button's wiring; one outside slotButtons gets a message
            // rather than an exception.
            if (index < 0 || index >= slotButtons.Length) {
                SetMessage("There is no such slot.");
                return;
            }
            if (mode == DataMode.Save) {
                SaveTo(GetSlotName(index));
            } else {
                LoadFrom(GetSlotName(index));
            }
        }

        public void OnAutosaveClicked() {
            if (!AcceptingInput) {
                return;
            }
            if (mode == DataMode.Save) {
                SetMessage("The autosave cannot be saved over.");
                return;
            }
            LoadFrom(GameScene.AutosaveName);
        }

        public void OnBackClicked() {
            if (!AcceptingInput) {
                return;
            }
            // Set before the transition so further clicks and the cancel key are ignored until the
            // next Enter clears it.
            busy = true;
            GarbenexStateMachine.Instance.TransitionToState(ReturnState);
        }

        /// <summary>
        /// True only while this screen is the current state, no transition runs and nothing has
        /// been started from here yet.
        /// </summary>
        private bool AcceptingInput {
            get {
                return !busy && GarbenexStateMachine.Instance.State == this &&
                    !GarbenexStateMachine.Instance.IsTransitioning;
            }
        }

        private IAsyncState ReturnState {
            get { return returnState ?? GarbenexStateMachine.Instance.MainMenuState; }
        }

        private void SaveTo(string saveName) {
            var depot = SaveDepot.Instance;
            if (!depot || depot.IsLoading || depot.IsSaving) {
                SetMessage("The game cannot be saved now.");
                return;
            }
            // The slot is emptied first, so nothing of an earlier save there is left in the file.
            depot.Delete(saveName);
            depot.Save(saveName, SaveDepot.SaveMode.File, true, BuildDescription());
            // Success is judged only by whether the slot exists afterwards; because it was deleted
            // first, a failed Save leaves HasSave false and the screen stays open with a message.
            if (!depot.HasSave(saveName)) {
                SetMessage("The game could not be saved.");
                return;
            }
            busy = true;
            GarbenexStateMachine.Instance.TransitionToState(ReturnState);
        }

        private void LoadFrom(string saveName) {
            var depot = SaveDepot.Instance;
            if (!depot || !depot.HasSave(saveName)) {
                SetMessage("There is no saved game in this slot.");
                return;
            }
            busy = true;
            // busy stays set, so no second load or Back can start while the loading state moves to
            // the game scene.
            GarbenexStateMachine.Instance.LoadingState.TransitionToGameSceneWithSaveFile(saveName);
        }

        /// <summary>
        /// For example "Saturn | Day 3", with the mission's title added inside a mission.
        /// </summary>
        private string BuildDescription() {
            var parts = new List<string>();
            var store = GarbenexLuaStore.Instance;
            if (store) {
                var characterName = store.GetCharacterName();
                if (!string.IsNullOrEmpty(characterName)) {
                    parts.Add(characterName);
                }
                // CalendarDay counts from 0, so day 2 shows as "Day 3"; a negative day is left
                // out.
                if (store.CalendarDay >= 0) {
                    parts.Add("Day " + (store.CalendarDay + 1));
                }
            }
            if (GameScene.Instance) {
                var sceneName = GameScene.Instance.gameObject.scene.name;
                // Without a mission select state, or with no title for the scene, the scene name
                // is used instead.
                var title = GarbenexStateMachine.Instance.MissionSelectState ?
                    GarbenexStateMachine.Instance.MissionSelectState.GetTitleForMission(sceneName) : null;
                parts.Add(string.IsNullOrEmpty(title) ? sceneName : title);
            }
            return string.Join(" | ", parts);
        }

        private void SetMessage(string message) {
            if (messageText) {
                messageText.text = message;
            }
            // Clearing the message is not logged.
            if (!string.IsNullOrEmpty(message)) {
                Debug.Log("GarbenexSaveLoadState: " + message);
            }
        }
    }
}
