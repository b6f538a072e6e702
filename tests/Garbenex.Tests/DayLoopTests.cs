/*
 * Plays the game's day loop in simulated frames through the Harness and checks it. Mission choices
 * change the calendar and faction scores. The day change routes by day number, and on day eight it
 * picks an ending from the scores or a special scene on a tie. Game over records finished endings
 * and characters and unlocks Steam achievements. Most tests call NewGame, which writes the store
 * directly so a state can be entered without playing up to it. They then wait on conditions with
 * Harness.RunUntil, some with a timeout in seconds, or advance fixed time with Engine.RunSeconds
 * and RunFrames.
 */
using System;
using System.IO;
using System.Linq;
using Garbenex.Player;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Garbenex.Tests {
	public class DayLoopTests {
		/// <summary>
		/// Clicks NewGame and only then overwrites the store's character (always Saturn), calendar
		/// day and the three scores, so a test can start from any day and standing; the scores
		/// default to zero.
		/// </summary>
		static GarbenexStateMachine NewGame(int day, int cg = 0, int cm = 0, int mf = 0) {
			var sm = Harness.StartGame();
			Harness.Click("NewGame");
			var store = GarbenexLuaStore.Instance;
			store.Character = GarbenexCharacter.Saturn;
			store.CalendarDay = day;
			store.CradGrace = cg;
			store.CelMech = cm;
			store.MemFound = mf;
			return sm;
		}

		/// <summary>
		/// Scans every loaded scene by name; the tests use it to check that a finished mission's
		/// scene is gone.
		/// </summary>
		static bool Loaded(string scene) {
			return Enumerable.Range(0, SceneManager.sceneCount).Any(i => SceneManager.GetSceneAt(i).name == scene);
		}

		/// <summary>
		/// Reads only the achieved flag from Steam's user stats and discards the unlock time.
		/// </summary>
		static bool Achieved(string id) {
			Steamworks.SteamUserStats.GetAchievementAndUnlockTime(id, out bool achieved, out uint _);
			return achieved;
		}

		// Plays the loaded mission as the player does: Return through the lines, the option, then Return until it is left.
		static void Choose(GarbenexStateMachine sm, string option) {
			// Waits for the game state with no transition running, so the Return presses below
			// reach the mission and not a fade.
			Harness.RunUntil(() => sm.State == (object)sm.GameState && !sm.IsTransitioning);
			// Presses Return every half simulated second, at most 40 times in 20 seconds, until
			// the option's button is on screen.
			for (float t = 0; t < 20f && !Screen.Find(option); t += 0.5f) {
				Input.PressKey(KeyCode.Return);
				Engine.RunSeconds(0.5f);
			}
			Harness.Click(option);
			// After the choice, keeps pressing Return with the same 20-second cap until the state
			// machine leaves GameState.
			for (float t = 0; t < 20f && sm.State == (object)sm.GameState; t += 0.5f) {
				Input.PressKey(KeyCode.Return);
				Engine.RunSeconds(0.5f);
			}
		}

		// Waits for a preface page and for its fade-in to end.
		static void OnPage(string start) {
			// Matches the page by the start of its text with a 10-second limit; the extra 1.5
			// seconds lets the fade-in end before the next key press.
			Harness.RunUntil(() => Screen.VisibleTexts().Any(s => s.StartsWith(start)), 10f);
			Engine.RunSeconds(1.5f);
		}

		[Fact]
		public void AfterTheSoloMissionThePrefaceShowsThreeHeldPagesThenTheDayChange() {
			var sm = NewGame(0);
			sm.LoadingState.TransitionToGameScene("Salone");
			Choose(sm, "Option1");
			Harness.RunUntil(() => sm.State == (object)sm.PrefaceDisplayState);
			OnPage("Arc 1: Departure.");
			// After 8 idle seconds the first page must still be showing, so pages wait for Return
			// rather than advancing on a timer.
			Engine.RunSeconds(8f);
			Assert.Contains(Screen.VisibleTexts(), s => s.StartsWith("Arc 1: Departure."));
			Input.PressKey(KeyCode.Return);
			OnPage("The factions aboard");
			Input.PressKey(KeyCode.Return);
			OnPage("Listen to the bridge");
			// Still in the preface on the third page; only the next Return leads to the day
			// change.
			Assert.Same(sm.PrefaceDisplayState, sm.State);
			Input.PressKey(KeyCode.Return);
			Harness.RunUntil(() => sm.State == (object)sm.DayChangeState);
		}

		[Theory]
		[InlineData(0, typeof(GarbenexMissionSelectState), null)]
		[InlineData(1, typeof(GarbenexAlignmentState), null)]
		[InlineData(2, typeof(GarbenexBootState), "SATURNARC2")]
		public void TheDayChangeShowsTheDayAndRoutesByIt(int day, Type next, string bootText) {
			// The screen shows day + 1, e.g. day 0 shows "Day 1"; day 0 then routes to mission
			// select, day 1 to alignment and day 2 to boot with the SATURNARC2 text.
			var sm = NewGame(day);
			sm.TransitionToState(sm.DayChangeState);
			Harness.RunUntil(() => Screen.VisibleTexts().Contains("Day " + (day + 1)), 3f);
			Harness.RunUntil(() => next.IsInstanceOfType(sm.State), 10f);
			if (bootText != null) {
				// The text asset is assigned some time after boot starts, so the test waits for it
				// before reading its name.
				Harness.RunUntil(() => sm.BootState.GetComponent<RollingText>().TextAsset, 5f);
				Assert.Equal(bootText, sm.BootState.GetComponent<RollingText>().TextAsset.name);
			}
		}

		[Fact]
		public void HoldingInputDoublesTheDayChangeClock() {
			var sm = NewGame(0);
			sm.TransitionToState(sm.DayChangeState);
			// Waits for the transition to end so the held key counts from the start of the day
			// change.
			Harness.RunUntil(() => sm.State == (object)sm.DayChangeState && !sm.IsTransitioning);
			Input.HoldKey(KeyCode.Return);
			Engine.RunSeconds(1.6f);
			Input.ReleaseKey(KeyCode.Return);
			// Checked right after 1.6 seconds of holding, with no RunUntil, so the day change must
			// finish within that time while Return is held.
			Assert.Same(sm.MissionSelectState, sm.State);
		}

		[Fact]
		public void AMissionsEndMovesTheCalendarOnUnloadsTheSceneAndOpensTheDayChange() {
			var sm = NewGame(0);
			sm.LoadingState.TransitionToGameScene("SP1");
			Choose(sm, "Option2");
			Harness.RunUntil(() => sm.State == (object)sm.DayChangeState);
			// From day 0, Option2 in SP1 moves the calendar to 1 and raises CradGrace from 0 to 2.
			Assert.Equal(1, GarbenexLuaStore.Instance.CalendarDay);
			Assert.Equal(2, GarbenexLuaStore.Instance.CradGrace);
			Assert.False(Loaded("SP1"));
			// The new day 1 routes to alignment, as in the routing theory's second row.
			Harness.RunUntil(() => sm.State == (object)sm.AlignmentState, 10f);
		}

		[Theory]
		[InlineData(6, 2, 2, "SATURNCG", "CRADLESGRACES")]
		[InlineData(2, 6, 2, "SATURNCM", "CELESTIALMECHANICS")]
		[InlineData(4, 4, 2, "SATURNMF", "MEMORIALFOUNDATION")]
		public void OnDayEightTheWinnersBootTextQueuesItsEnding(int cg, int cm, int mf, string text, string scene) {
			// In each row one score leads, e.g. CradGrace 6 against 2 and 2 queues SATURNCG and
			// the CRADLESGRACES scene; targetScene is a private field read through Build.Get.
			var sm = NewGame(8, cg, cm, mf);
			sm.TransitionToState(sm.DayChangeState);
			Harness.RunUntil(() => sm.State == (object)sm.BootState && sm.BootState.GetComponent<RollingText>().TextAsset, 10f);
			Assert.Equal(text, sm.BootState.GetComponent<RollingText>().TextAsset.name);
			Assert.Equal(scene, Build.Get<string>(sm.BootState, "targetScene"));
		}

		[Fact]
		public void ATieOnDayEightLoadsTheSpecialScene() {
			// Three equal scores of 3 load the SPECIAL scene, allowing up to 15 seconds.
			var sm = NewGame(8, 3, 3, 3);
			sm.TransitionToState(sm.DayChangeState);
			Harness.RunUntil(() => sm.State == (object)sm.GameState && GarbenexGameScene.Instance, 15f);
			Assert.Equal("SPECIAL", GarbenexGameScene.Instance.gameObject.scene.name);
		}

		[Fact]
		public void TheEndingsGameOverRecordsItUnlocksAchievementsAndEndsAtTheMainMenuAfterTheCredits() {
			var sm = NewGame(8, 6, 2, 2);
			sm.TransitionToState(sm.DayChangeState);
			// Waits up to 30 seconds for the rolling text to finish; the Return press then leads
			// into the CRADLESGRACES ending scene.
			Harness.RunUntil(() => sm.State == (object)sm.BootState && Build.Get<bool>(sm.BootState, "rollingTextDone"), 30f);
			Input.PressKey(KeyCode.Return);
			Harness.RunUntil(() => GarbenexGameScene.Instance && GarbenexGameScene.Instance.gameObject.scene.name == "CRADLESGRACES", 10f);
			Choose(sm, "Option1");
			Harness.RunUntil(() => sm.State == (object)sm.CreditsState);
			var depot = GarbenexSaveDepot.Instance;
			Assert.True(depot.FinishedCG && depot.FinishedAsSaturn && !depot.FinishedCM);
			// Achievements are checked only after three more frames, as in the other unlock tests
			// here.
			Engine.RunFrames(3);
			Assert.True(Achieved("GARBENEX_END_CG") && Achieved("GARBENEX_COMP_SAT"));
			Assert.False(Achieved("GARBENEX_BETRAY"));
			// After the credits the game must return to the main menu within 60 seconds.
			Harness.RunUntil(() => sm.State == (object)sm.MainMenuState, 60f);
		}

		[Theory]
		[InlineData("CELESTIALMECHANICS", GarbenexCharacter.LunaTerra, true)]
		[InlineData("CRADLESGRACES", GarbenexCharacter.LunaTerra, true)]
		[InlineData("MEMORIALFOUNDATION", GarbenexCharacter.LunaTerra, false)]
		[InlineData("CELESTIALMECHANICS", GarbenexCharacter.Pluto, false)]
		public void BetrayalIsOnlyForLunaTerraInTheMechanicsAndGracesEndings(string scene, GarbenexCharacter character, bool betray) {
			// Loads the ending scene additively and calls GameOver directly, without the boot
			// text; only LunaTerra in the mechanics or graces ending gives the betrayal
			// achievement.
			NewGame(8);
			GarbenexLuaStore.Instance.Character = character;
			SceneManager.LoadScene(scene, LoadSceneMode.Additive);
			Harness.RunUntil(() => GarbenexGameScene.Instance, 2f);
			GarbenexSaveDepot.Instance.GameOver();
			Engine.RunFrames(3);
			Assert.Equal(betray, Achieved("GARBENEX_BETRAY"));
		}

		[Fact]
		public void AllEndingsAndAllCharactersUnlockWithTheLastOfTheThree() {
			// Starts without NewGame and sets the save depot's flags directly: with two of three
			// endings and two of three characters, neither combined achievement unlocks.
			Harness.StartGame();
			var depot = GarbenexSaveDepot.Instance;
			depot.FinishedMF = false;
			depot.FinishedCG = true;
			depot.FinishedCM = true;
			depot.FinishedAsPluto = true;
			depot.FinishedAsSaturn = true;
			Engine.RunFrames(3);
			Assert.False(Achieved("GARBENEX_END_MF") || Achieved("GARBENEX_END_ALL") || Achieved("GARBENEX_COMP_ALL"));
			// Finishing the third ending and the third character unlocks both combined
			// achievements together.
			depot.FinishedMF = true;
			depot.FinishedAsLunaTerra = true;
			Engine.RunFrames(3);
			Assert.True(Achieved("GARBENEX_END_ALL") && Achieved("GARBENEX_COMP_ALL"));
		}

		[Fact]
		public void AnUnlockIsReportedOnTheConsoleBySteamsStoredCallback() {
			Harness.StartGame();
			// Console output is captured to check the log line and restored in finally even when
			// the steps throw.
			var log = new StringWriter();
			var old = Console.Out;
			Console.SetOut(log);
			try {
				GarbenexSaveDepot.Instance.FinishedAsPluto = true;
				Engine.RunFrames(3);
			} finally {
				Console.SetOut(old);
			}
			Assert.True(Achieved("GARBENEX_COMP_PLU"));
			Assert.Contains("OnAchievementsStored: GARBENEX_COMP_PLU", log.ToString());
		}

		[Fact]
		public void ThePrototypeOverCommandLeadsToTheDoneScreenWhoseMainMenuRestartsTheDemo() {
			// Day 3 with the prototype-over scene; Option3 ends at the done screen, unloads that
			// scene, and its main-menu button resets the calendar day to -1.
			var sm = NewGame(3);
			sm.LoadingState.TransitionToGameScene(Scenes.PrototypeOverScene);
			Choose(sm, "Option3");
			Harness.RunUntil(() => sm.State == (object)sm.PrototypeDoneState);
			Assert.False(Loaded(Scenes.PrototypeOverScene));
			// Settles the done screen before clicking so its buttons can be found.
			Harness.Settle();
			Harness.Click("DoneMainMenu");
			Harness.RunUntil(() => sm.State == (object)sm.MainMenuState && !sm.IsTransitioning);
			Assert.Equal(-1, GarbenexLuaStore.Instance.CalendarDay);
		}

		[Fact]
		public void TheDoneScreensLinkOpensItsUrlRestartReloadsGlobalUIAndQuitQuits() {
			var sm = Harness.StartGame();
			sm.TransitionToState(sm.PrototypeDoneState);
			Harness.Settle();
			Harness.Click("Link");
			Assert.Equal("http://studio.example", Application.LastOpenedURL);
			Harness.Click("Restart");
			// Restart creates a new state machine; the old one compares as false because it has
			// been destroyed.
			Harness.RunUntil(() => GarbenexStateMachine.Instance && GarbenexStateMachine.Instance != sm);
			Assert.False(sm);
			var again = GarbenexStateMachine.Instance;
			again.TransitionToState(again.PrototypeDoneState);
			Harness.Settle();
			Harness.Click("Quit");
			// Quit only sets the engine's quit flag, which the test reads.
			Assert.True(Engine.QuitRequested);
		}
	}
}
