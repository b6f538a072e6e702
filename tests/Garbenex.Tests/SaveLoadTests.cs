/*
 * Checks saving and loading through the options and resume screens: which slots are listed, what a
 * filled slot shows, what a load restores, and how a missing save is handled. Most tests first
 * reach a mission's first choice with PlayToChoice. Restart starts a new run on the same
 * persistent data folder, so a test can check what that run reads back. Some saves are written
 * directly through SaveDepot to set up load cases without the UI.
 */
using System;
using System.IO;
using System.Linq;
using Garbenex.Player;
using UnityEngine;
using Xunit;
using ZalnoFen;
using ZalnoFen.Serialization;

namespace Garbenex.Tests {
	public class SaveLoadTests {
		[Fact]
		public void SavingInAMissionFillsTheSlotWhichThenShowsItsDescriptionAndBackReturnsToOptions() {
			var sm = Harness.StartGame();
			PlayToChoice();
			Harness.Click("GameOptions");
			Harness.Click("Save");
			Assert.Equal(GarbenexSaveLoadState.DataMode.Save, sm.SaveLoadState.Mode);
			Assert.Equal("1. Empty", Label("Slot1"));
			// Saving into Slot1 returns to options and stores the mission scene and a screenshot
			// under the key slot1.
			Harness.Click("Slot1");
			Assert.Same(sm.OptionsState, sm.State);
			var depot = SaveDepot.Instance;
			Assert.Equal("LTS1", depot.GetScenePath("slot1"));
			Assert.True(depot.HasScreenshot("slot1"));

			Harness.Click("Save");
			// Once filled, the slot label is its number, a description ending in the mission
			// title, and the save time to the minute.
			Assert.Matches(@"^1\. .*Salvage Run \(\d{4}-\d\d-\d\d \d\d:\d\d\)$", Label("Slot1"));
			Harness.Click("SaveLoadBack");
			Assert.Same(sm.OptionsState, sm.State);
		}

		[Fact]
		public void ResumeListsOnlySavesAndLoadsAMissionSaveWithItsPendingChoiceWhichPlaysOn() {
			var sm = Harness.StartGame();
			PlayToChoice();
			Harness.Click("GameOptions");
			Harness.Click("Save");
			Harness.Click("Slot2");
			Harness.Click("MainMenu");
			Harness.Click("ConfirmYes");
			Assert.Same(sm.MainMenuState, sm.State);

			// Resume opens in load mode and lists only filled slots, so the never-saved Slot1 is
			// absent. Loading Slot2 resumes at its pending choice, and picking Option1 plays on.
			Harness.Click("Resume");
			Assert.Equal(GarbenexSaveLoadState.DataMode.Load, sm.SaveLoadState.Mode);
			Assert.Null(Screen.Find("Slot1"));
			Harness.Click("Slot2");
			Harness.RunUntil(() => sm.State == (object)sm.GameState && Screen.Find("Option1"));
			Assert.Equal("LTS1", GameScene.Instance.gameObject.scene.name);
			Harness.Click("Option1");
			Harness.RunUntil(() => Screen.VisibleTexts().Any(t => t.StartsWith("You chose:")));
		}

		[Fact]
		public void LoadingAnOutOfMissionSaveInAMissionRestoresStoreAndLogAndShowsMissionSelect() {
			var sm = Harness.StartGame();
			var store = GarbenexLuaStore.Instance;
			store.SetCharacter(GarbenexCharacter.Pluto);
			store.CalendarDay = 2;
			sm.LogRollState.SetLogCategoryTitle("BRIEFING");
			sm.LogRollState.AppendToLog("Mercury", "Stand by.");
			// slot3 is saved before any mission starts, holding Pluto, day 2 and one log entry.
			SaveDepot.Instance.Save("slot3");

			PlayToChoice();
			Harness.Click("GameOptions");
			Harness.Click("Load");
			Harness.Click("Slot3");
			// Loading it from inside a mission drops the game scene and lands on mission select
			// with the store as saved and LTS1 not marked played. The log entry shows CalendarDay
			// 2 as DAY 3 and the speaker upper-cased in bold.
			Harness.RunUntil(() => sm.State == (object)sm.MissionSelectState && !sm.IsTransitioning);
			Assert.False(GameScene.Instance);
			Assert.Equal(GarbenexCharacter.Pluto, store.Character);
			Assert.Equal(2, store.CalendarDay);
			Assert.False(store.GetPlayedMission("LTS1"));
			Assert.Equal(new[] { "DAY 3 | BRIEFING\n<b>MERCURY</b>\nStand by." }, sm.LogRollState.Freeze());
		}

		[Fact]
		public void QuittingInAMissionWritesTheAutoSaveWhichResumeLoads() {
			var first = Harness.StartGame();
			Harness.Click("MissionPicker");
			Harness.Click("LTS1");
			Assert.Same(first.GameState, first.State);
			// Entering a mission does not write the autosave; Application.Quit does, and after a
			// restart Resume lists it as Autosave.
			Assert.False(SaveDepot.Instance.HasSave("auto"));
			Application.Quit();
			Assert.True(SaveDepot.Instance.HasSave("auto"));

			var sm = Restart();
			Harness.Click("Resume");
			Harness.Click("Autosave");
			Harness.RunUntil(() => sm.State == (object)sm.GameState && GameScene.Instance);
			Assert.Equal("LTS1", GameScene.Instance.gameObject.scene.name);
		}

		[Fact]
		public void ReadTextAndGameParametersAreWrittenWithASaveAndReadBackAtStart() {
			Harness.StartGame();
			PlayToChoice();
			// The line on screen at the choice must count as read after a restart, while the
			// choice's result text, which was never shown, must not.
			var said = Build.Get<UnityEngine.UI.Text>(UnityEngine.Object.FindObjectOfType<GarbenexSayDialog>(), "storyText").text;
			GarbenexSaveDepot.Instance.FinishedCG = true;
			Harness.Click("GameOptions");
			Harness.Click("Save");
			Harness.Click("Slot1");

			Restart();
			var depot = GarbenexSaveDepot.Instance;
			Assert.True(depot.TextWasRead(said));
			Assert.False(depot.TextWasRead("You chose: Follow the engineers' plan."));
			Assert.True(depot.FinishedCG);
			Assert.False(depot.FinishedCM);
		}

		[Fact]
		public void ALoadSlotWhoseFileIsMissingIsRefusedWithAMessageAndChangesNothing() {
			var sm = Harness.StartGame();
			var store = GarbenexLuaStore.Instance;
			store.SetCharacter(GarbenexCharacter.Saturn);
			SaveDepot.Instance.Save("slot1");
			Harness.Click("Resume");
			Assert.NotNull(Screen.Find("Slot1"));
			// Slot1 is listed when Resume opens, and only then is its save deleted. Clicking it
			// shows a message, stays on save/load and leaves the store on Pluto rather than
			// Saturn.
			store.SetCharacter(GarbenexCharacter.Pluto);
			SaveDepot.Instance.Delete("slot1");

			Harness.Click("Slot1");
			Assert.Equal("There is no saved game in this slot.", sm.SaveLoadState.Message);
			Assert.Same(sm.SaveLoadState, sm.State);
			Assert.Equal(GarbenexCharacter.Pluto, store.Character);
		}

		[Fact]
		public void AMissingSaveIsNotLoadedAndHasNoDescriptionTimeOrScene() {
			var sm = Harness.StartGame();
			var store = GarbenexLuaStore.Instance;
			store.SetCharacter(GarbenexCharacter.Saturn);
			var depot = SaveDepot.Instance;
			// With no save in slot9, Load leaves the store as it was and all its metadata reads as
			// null. Asking the loading state to enter a game from it throws ArgumentException, and
			// the game stays on the main menu.
			depot.Load("slot9");
			Assert.Equal(GarbenexCharacter.Saturn, store.Character);
			Assert.Null(depot.GetDescription("slot9"));
			Assert.Null(depot.GetSaveTimeUtc("slot9"));
			Assert.Null(depot.GetScenePath("slot9"));
			Assert.Throws<ArgumentException>(() => sm.LoadingState.TransitionToGameSceneWithSaveFile("slot9"));
			Harness.Settle();
			Assert.Same(sm.MainMenuState, sm.State);
		}

		// Starts the first placeholder mission from the debug picker and clicks through its lines to the choice.
		static void PlayToChoice() {
			Harness.Click("MissionPicker");
			Harness.Click("LTS1");
			Harness.RunUntil(() => {
				// Presses Return on every 30th frame to step through the lines until Option1
				// appears, with 60 passed to RunUntil as its limit.
				if (Time.frameCount % 30 == 0) {
					Input.PressKey(KeyCode.Return);
				}
				return Screen.Find("Option1");
			}, 60f);
			Harness.Settle();
		}

		// Starts the game again on the same save folder, as a second run of the player does.
		static GarbenexStateMachine Restart() {
			// The data path variable is read before Fresh and set again after it. The game is then
			// started and run until the main menu is up.
			var dir = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
			Harness.Fresh();
			Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", dir);
			Scenes.Start();
			Harness.RunUntil(() => GarbenexStateMachine.Instance && GarbenexStateMachine.Instance.State == (object)GarbenexStateMachine.Instance.MainMenuState);
			Harness.Settle();
			return GarbenexStateMachine.Instance;
		}

		static string Label(string button) {
			return Screen.Label(Screen.Find(button));
		}
	}
}
