/*
 * Plays the mission scenes LTS1, LTS2 and SPECIAL through the loading state, checking scene swaps,
 * dialogue, faction choices, narration, commands, in-game menus and log groups. Play starts the
 * game, sets character and day on the store, loads the mission and waits until the game state has
 * finished its entry. The other helpers read the current GameScene's Start block, on-screen
 * elements, pilots and log groups. PressUntil advances the story by pressing Return every quarter
 * second, so tests wait on visible results instead of counting lines.
 */
using System;
using System.Linq;
using Fungus;
using Steamworks;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using ZalnoFen;
using Screen = Garbenex.Player.Screen;

namespace Garbenex.Tests {
	// Playing the placeholder mission.
	public class MissionTests {
		static GarbenexStateMachine Play(string scene, GarbenexCharacter character = GarbenexCharacter.Saturn, int day = 0) {
			var sm = Harness.StartGame();
			GarbenexLuaStore.Instance.Character = character;
			GarbenexLuaStore.Instance.CalendarDay = day;
			sm.LoadingState.TransitionToGameScene(scene);
			Run(() => sm.State == (object)sm.GameState && !sm.IsTransitioning);
			return sm;
		}

		static void Run(Func<bool> done) => Harness.RunUntil(done);

		/// <summary>
		/// Read fresh on every use, so after a mission swap it refers to the new scene's block.
		/// </summary>
		static Block Start => GameScene.Instance.Flowchart.FindBlock("Start");

		/// <summary>
		/// The index counts only commands of type T, so Cmd&lt;SayCommand&gt;(1) is the second
		/// SayCommand in the block, whatever lies between.
		/// </summary>
		static T Cmd<T>(int index = 0) where T : Command => Start.CommandList.OfType<T>().ElementAt(index);

		// Presses Return until done holds.
		static void PressUntil(Func<bool> done) {
			// Checks before each press, so nothing is pressed if done already holds. At 0.25 s a
			// step, 60 s allows 240 presses.
			for (float t = 0; !done(); t += 0.25f) {
				Assert.True(t < 60f, "not reached by clicking");
				Input.PressKey(KeyCode.Return);
				Engine.RunSeconds(0.25f);
			}
		}

		static bool MenuUp => Screen.Find("Option1");

		/// <summary>
		/// Single throws unless exactly one pilot has that name.
		/// </summary>
		static PilotActor Pilot(string name) => UnityEngine.Object.FindObjectsOfType<PilotActor>().Single(p => p.ActorName == name);

		static Transform Part(string name) => GameScene.Instance.transform.Find(name);

		/// <summary>
		/// Counts as unlocked only when the Steam call succeeds and reports the achievement as
		/// achieved.
		/// </summary>
		static bool Achieved(string id) => SteamUserStats.GetAchievementAndUnlockTime(id, out var got, out _) && got;

		/// <summary>
		/// Exactly one frozen group must start with the header line. The header and its newline are
		/// cut off, leaving the group's entries.
		/// </summary>
		static string Group(GarbenexStateMachine sm, string header) => sm.LogRollState.Freeze().Single(g => g.StartsWith(header + "\n")).Substring(header.Length + 1);

		[Fact]
		public void LoadingSwapsMissionsBehindBlackAndStartsTheGraph() {
			var sm = Play("LTS1");
			var first = GameScene.Instance;
			Assert.True(Start.IsExecuting());
			Assert.True(GarbenexLuaStore.Instance.GetPlayedMission("LTS1"));
			bool black = false, underLoading = false;
			// While swapping to LTS2, the screen must go black at some point, and the new
			// GameScene must first appear while the machine is still in the loading state.
			sm.LoadingState.TransitionToGameScene("LTS2");
			Run(() => {
				black |= sm.FadeToBlackTransition.IsIn;
				if (GameScene.Instance && GameScene.Instance != first && !underLoading) underLoading = sm.State == (object)sm.LoadingState;
				return sm.State == (object)sm.GameState && !sm.IsTransitioning;
			});
			Assert.True(black && underLoading);
			// Unity's == treats a destroyed object as null, so this checks that the first mission
			// was destroyed.
			Assert.True(first == null);
			// Two scenes remain, with LTS2 at index 1.
			Assert.Equal((2, "LTS2"), (SceneManager.sceneCount, SceneManager.GetSceneAt(1).name));
			Assert.True(Start.IsExecuting());
			Assert.True(GarbenexLuaStore.Instance.GetPlayedMission("LTS2"));
			Assert.False(sm.FadeToBlackTransition.IsIn);
		}

		[Fact]
		public void TheMissionTitleOpensALogGroupWithTheDay() {
			var sm = Play("LTS1", day: 2);
			Engine.RunSeconds(0.5f);
			// Calendar day 2 appears as DAY 3 in the group header.
			Assert.Contains("Mission: Salvage Run.", Group(sm, "DAY 3 | MISSION: SALVAGE RUN"));
		}

		[Fact]
		public void SayShowsTheSpeakerWaitsForAClickLogsAndMarksThePilot() {
			var sm = Play("LTS1");
			var first = Cmd<SayCommand>();
			Run(() => first.Waiting);
			Engine.RunSeconds(1f);
			Assert.Same(first, Start.ActiveCommand);
			Assert.Equal(new[] { "Mercury", "Mission: Salvage Run." }, Screen.VisibleTexts(false).Take(2));
			// Mercury speaks first, so Saturn's Speaking flag is still off.
			Assert.False(Pilot("Saturn").GetComponent<Animator>().GetBool("Speaking"));
			Input.PressKey(KeyCode.Return);
			var second = Cmd<SayCommand>(1);
			Run(() => second.Waiting);
			Assert.Contains("Saturn", Screen.VisibleTexts());
			// Only the current speaker's animator is marked Speaking. Both lines end up in the DAY
			// 1 group, separated by a blank line.
			Assert.True(Pilot("Saturn").GetComponent<Animator>().GetBool("Speaking"));
			Assert.False(Pilot("Pluto").GetComponent<Animator>().GetBool("Speaking"));
			Assert.EndsWith("<b>MERCURY</b>\nMission: Salvage Run.\n\n<b>SATURN</b>\nStrip a dead relay for parts before the drift takes it.",
				Group(sm, "DAY 1 | MISSION: SALVAGE RUN"));
		}

		[Fact]
		public void AFactionPickCreditsItShowsTheBannerAndRunsItsBlockOnce() {
			Play("LTS1");
			PressUntil(() => MenuUp);
			// Saturn, the default pilot, sees the Cradle's Graces option tagged [BETRAY], with
			// that faction's sprite.
			var option = Screen.Find("Option2").GetComponent<ZalnoFen.UI.ChoiceButtonDescription>();
			Assert.Equal(("Protect the crew first", "[BETRAY] Outcome favors Cradle’s Graces", "cradgrace"),
				(option.titleText.text, Screen.OneLine(option.subTitleText.text), option.factionImage.sprite.name));
			var before = GarbenexLuaStore.Instance.CradGrace;
			// Option3 is invoked 0.1 s after Option2 is clicked, and only Option2 is expected to
			// count: CradGrace rises by 2 and the MemorialFoundation block never runs.
			Screen.Click("Option2");
			Engine.RunSeconds(0.1f);
			((Button)Screen.Find("Option3")).onClick.Invoke();
			Engine.RunSeconds(0.6f);
			Assert.Contains("Cradle’s Graces advances", Screen.VisibleTexts());
			Run(() => Screen.VisibleTexts().Contains("You chose: Protect the crew first."));
			Assert.Equal(before + 2, GarbenexLuaStore.Instance.CradGrace);
			Assert.True(Achieved("GARBENEX_DECISION"));
			Assert.Equal(0, GameScene.Instance.Flowchart.FindBlock("MemorialFoundation").GetExecutionCount());
			var menu = GameScene.Instance.GetComponentInChildren<GarbenexMenuDialog>(true);
			Assert.Equal(0f, menu.GetComponent<CanvasGroup>().alpha);
			// A later faction option with no block is still added.
			menu.SetActive(true);
			Assert.True(menu.AddOption("Hold position", true, null, GarbenexFaction.MemorialFoundation));
		}

		[Fact]
		public void BigNarrationFillsSlotsTurnsPagesAndLogs() {
			var sm = Play("LTS1");
			// There are two text slots. Lines fill slot 0 and then slot 1, and a page turn puts
			// the next line in slot 0 while slot 1 fades out.
			var lines = UnityEngine.Object.FindObjectOfType<GarbenexBigNarration>().GetComponentsInChildren<Text>();
			PressUntil(() => lines[1].text == "Far off, the relay lights blink in threes.");
			Run(() => lines[1].GetComponent<CanvasGroup>().alpha == 1f);
			Assert.Equal("The frame settles into the drift.", lines[0].text);
			Run(() => lines[0].text == "Someone has to decide.");
			Assert.True(lines[1].GetComponent<CanvasGroup>().alpha < 0.1f);
			// The fourth line is in slot 0 when the hide command starts, and by the third Say the
			// narration's opacity is 0. Every line lands in the OUTER RELAY group, separated by
			// blank lines.
			Run(() => Cmd<GarbenexBigNarrationHide>().IsExecuting);
			Assert.Equal("Whatever is chosen here will be remembered.", lines[0].text);
			Run(() => Cmd<SayCommand>(2).Waiting);
			Assert.Equal(0f, lines[0].GetComponentInParent<GarbenexBigNarration>().Opacity);
			Assert.StartsWith("The frame settles into the drift.\n\nFar off, the relay lights blink in threes.\n\nSomeone has to decide.\n\nWhatever",
				Group(sm, "DAY 1 | OUTER RELAY"));
		}

		[Fact]
		public void EachCommandReachesItsTargetAndWaitsAsSet() {
			Play("LTS1");
			// A tag mapping {b} and {/b} to <b> and </b> is registered, and the rolling text's
			// story is overridden to use it.
			var bold = new GameObject("Bold").AddComponent<CustomTag>();
			foreach (var (field, value) in new[] { ("tagStartSymbol", "{b}"), ("tagEndSymbol", "{/b}"), ("replaceTagStartWith", "<b>"), ("replaceTagEndWith", "</b>") }) {
				Harness.Set(bold, field, value);
			}
			Harness.Set(Cmd<RollingTextSayCommand>(), "storyText", "MERCURY: {b}Channel open.{/b} Three plans incoming.");
			Run(() => Cmd<SayCommand>().Waiting);
			Input.PressKey(KeyCode.Return);
			var probe = Part("Probe");
			var drift = Part("Starfield").GetComponent<Animation>();
			bool nodded = false, waited = false, reset = false;
			// Samples each frame until the second Say waits: whether Saturn's Animation ever
			// played. On the first frame that TransformResetCommand is active, it also records
			// whether the starfield animation had stopped and the probe had grown past 1.9,
			// showing the earlier commands were waited on.
			Run(() => {
				nodded |= Pilot("Saturn").GetComponent<Animation>().isPlaying;
				if (Start.ActiveCommand is TransformResetCommand && !reset) {
					reset = true;
					waited = !drift.isPlaying && probe.localScale.x > 1.9f;
				}
				return Cmd<SayCommand>(1).Waiting;
			});
			Assert.True(nodded);
			Assert.True(waited);
			Assert.Contains("LOCATION: Outer relay", Screen.VisibleTexts());
			Assert.Equal(1f, Part("Slash").gameObject.GetComponent<UnityEngine.UI.Extensions.Gradient2>().Offset);
			Assert.Equal(10f, Pilot("Saturn").TargetRotation.z);
			// TransformResetCommand leaves the probe at scale one and z -5.
			Assert.Equal((Vector3.one, new Vector3(0f, 0f, -5f)), (probe.localScale, probe.localPosition));
			Assert.False(GameScene.Instance.GetComponentsInChildren<SpriteRenderer>(true).Single().gameObject.activeSelf);
			Assert.True(Achieved("GARBENEX_PLACEHOLDER_SORTIE"));
			// Pluto's z rotation is partway to its target here, between 0.01 and 1, and reaches 5
			// after more presses.
			var sway = Pilot("Pluto").Rotation.z;
			Assert.InRange(sway, 0.01f, 1f);
			PressUntil(() => Cmd<SayCommand>(2).Waiting);
			Assert.Equal(5f, Pilot("Pluto").Rotation.z, 3);
			// The screen shows the text with the tags removed, while the Comms text carries the
			// <b> from the tag's replacement.
			Assert.Contains("MERCURY: Channel open. Three plans incoming.", Screen.VisibleTexts());
			Assert.Contains(Part("Comms").GetComponentsInChildren<Text>(), t => t.text.Contains("<b>Channel open.</b>"));
		}

		[Fact]
		public void InGameOptionsFreezeTimeAndLogAndBackReturn() {
			var sm = Play("LTS1");
			Harness.Click("GameOptions");
			Assert.Same(sm.OptionsState, sm.State);
			// Options opened in game set timeScale to 0 and show the Darken overlay, and going
			// back restores 1.
			Assert.Equal(0f, Time.timeScale);
			Assert.True(sm.OptionsState.transform.Find("Darken").gameObject.activeSelf);
			Harness.Click("OptionsBack");
			Assert.Same(sm.GameState, sm.State);
			Assert.Equal(1f, Time.timeScale);
			Harness.Click("GameLog");
			Assert.Same(sm.LogRollState, sm.State);
			Assert.Contains("DAY 1 | MISSION: SALVAGE RUN", Screen.VisibleTexts());
			Assert.True(sm.LogRollState.transform.Find("Darken").gameObject.activeSelf);
			// The log opened from a mission shows no Missions element.
			Assert.Null(Screen.Find("Missions"));
			Harness.Click("LogBack");
			Assert.Same(sm.GameState, sm.State);
			Assert.NotNull(Screen.Find("GameOptions"));
		}

		[Fact]
		public void BackToPreMissionUnloadsAndShowsMissionSelect() {
			var sm = Play("LTS1");
			PressUntil(() => MenuUp);
			bool loading = false;
			// Option4 leads back to mission select through the loading state, unloading the
			// mission and leaving one scene.
			Screen.Click("Option4");
			Run(() => {
				loading |= sm.State == (object)sm.LoadingState;
				return sm.State == (object)sm.MissionSelectState && !sm.IsTransitioning;
			});
			Assert.True(loading);
			Assert.True(GameScene.Instance == null);
			Assert.Equal(1, SceneManager.sceneCount);
		}

		[Fact]
		public void LeavingMidMenuLeavesNoOptionsForTheNextMission() {
			var sm = Play("LTS1");
			PressUntil(() => MenuUp);
			// Leaving for the main menu while the choices are up must not leave Option1 behind,
			// either on the menu or when LTS2 starts. LTS2 then shows its own options.
			Harness.Click("GameOptions");
			Harness.Click("MainMenu");
			Harness.Click("ConfirmYes");
			Run(() => sm.State == (object)sm.MainMenuState && !sm.IsTransitioning);
			Assert.Null(Screen.Find("Option1"));
			sm.LoadingState.TransitionToGameScene("LTS2");
			Run(() => sm.State == (object)sm.GameState && !sm.IsTransitioning);
			Assert.Null(Screen.Find("Option1"));
			PressUntil(() => MenuUp);
			Assert.NotNull(Screen.Find("Return to the hangar"));
		}

		[Theory]
		[InlineData("LTS1", GarbenexCharacter.Saturn, "[LOYAL] Outcome favors Celestial Mechanics")]
		[InlineData("LTS1", GarbenexCharacter.Pluto, "[BETRAY] Outcome favors Celestial Mechanics")]
		[InlineData("SPECIAL", GarbenexCharacter.Saturn, "Outcome favors Celestial Mechanics")]
		public void OptionsAreLoyalOnlyForThePilotsFactionAndUntaggedInSpecial(string scene, GarbenexCharacter pilot, string subtitle) {
			// In LTS1 the Celestial Mechanics option is tagged [LOYAL] for Saturn and [BETRAY] for
			// Pluto; in SPECIAL it has no tag.
			Play(scene, pilot);
			PressUntil(() => MenuUp);
			Assert.Equal(subtitle, Screen.OneLine(Screen.Find("Option1").GetComponent<ZalnoFen.UI.ChoiceButtonDescription>().subTitleText.text));
		}
	}
}
