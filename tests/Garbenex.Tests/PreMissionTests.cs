/*
 * Drives the screens a pilot passes through before a mission and checks what each shows and where
 * it leads: character select, boot splash, boot text, alignment results, the sidebar, mail, chat
 * and mission select. Some tests click through from the main menu after Harness.StartGame. Others
 * use Pilot to set the character and calendar day on the Lua store, then Go to jump straight to a
 * screen. Assertions read named UI fields through Get and visible labels through Shows, so they
 * depend on those field names and label strings.
 */
using System;
using System.Linq;
using Steamworks;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using ZalnoFen;
using ZalnoFen.StateMachine;
using static Garbenex.Player.Build;
using PlayerScreen = Garbenex.Player.Screen;

namespace Garbenex.Tests {
	public class PreMissionTests {
		/// <summary>
		/// Starts a game, bootstraps the Lua store, then sets the pilot and calendar day on it
		/// before any screen is entered. Returns the state machine so callers can reach its
		/// screens.
		/// </summary>
		static GarbenexStateMachine Pilot(GarbenexCharacter character, int day) {
			var sm = Harness.StartGame();
			var lua = GarbenexLuaStore.Instance;
			lua.BootstrapIfNeeded();
			lua.SetCharacter(character);
			lua.CalendarDay = day;
			return sm;
		}

		/// <summary>
		/// Transitions directly to a screen without clicking through menus, then settles, so the
		/// assertions that follow run after the transition's frames.
		/// </summary>
		static void Go(IAsyncState screen) {
			GarbenexStateMachine.Instance.TransitionToState(screen);
			Harness.Settle();
		}

		/// <summary>
		/// True only when a visible text equals the string exactly; a substring does not match.
		/// </summary>
		static bool Shows(string text) {
			return PlayerScreen.VisibleTexts().Contains(text);
		}

		[Fact]
		public void CharacterSelectMovesBothWaysDropsInputWhileAnimatingAndStartsTheChosenPilot() {
			var sm = Harness.StartGame();
			Harness.Click("NewGame");
			Harness.Click("Back");
			Assert.Same(sm.MainMenuState, sm.State);
			Harness.Click("NewGame");
			var cs = sm.CharacterSelectState;
			var change = cs.GetComponent<Animation>()["Change"];
			// Down plays the Change animation backwards, which shows as a negative speed. Once it
			// settles, Pluto is the active pilot in the header, the name text and the image.
			Input.PressKey(KeyCode.DownArrow);
			Engine.RunFrames(3);
			Assert.True(change.speed < 0f);
			Harness.Settle(1f);
			Assert.Equal("PLUTO", Get<Text>(cs, "detailHeader").text);
			Assert.Equal("Pluto", Get<Text>(cs, "activeCharText").text);
			Assert.True(Get<Image>(cs, "plutoImage").gameObject.activeSelf);
			// Up plays Change forwards, which shows as a positive speed.
			PlayerScreen.Click("Up");
			Engine.RunFrames(3);
			Assert.True(change.speed > 0f);
			// The second Up click and the Up arrow key arrive while Change is still running. The
			// header reading SATURN after settling shows that one Up step was taken from Pluto and
			// the extra inputs were dropped.
			PlayerScreen.Click("Up");
			Input.PressKey(KeyCode.UpArrow);
			Harness.Settle(1f);
			Assert.Equal("SATURN", Get<Text>(cs, "detailHeader").text);
			// Return starts the selected pilot; once the boot splash state is reached, the store
			// must hold Saturn.
			Input.PressKey(KeyCode.Return);
			Harness.RunUntil(() => sm.State is GarbenexBootSplashState);
			Assert.Equal(GarbenexCharacter.Saturn, GarbenexLuaStore.Instance.Character);
		}

		[Fact]
		public void BootSplashPlaysTheChosenPilotsStartupAndHeadsToTheBoot() {
			var sm = Harness.StartGame();
			Harness.Click("NewGame");
			// Down from the default selection picks Pluto. That makes only the Pluto root active,
			// playing its startup animation and showing its status line.
			Harness.Click("Down");
			Harness.Settle(1f);
			Harness.Click("Start");
			var splash = sm.BootSplashState;
			var root = Get<GameObject>(splash, "plutoRoot");
			Assert.True(root.activeSelf);
			Assert.False(Get<GameObject>(splash, "saturnRoot").activeSelf);
			Assert.True(root.GetComponentInChildren<Animation>().IsPlaying("BootSplashStartupPluto"));
			Assert.True(Shows("PLUTO FRAME: SYSTEMS ONLINE"));
			// The splash moves on to the boot state without further input.
			Harness.RunUntil(() => sm.State is GarbenexBootState);
		}

		[Fact]
		public void BootRollsTheDaysTextIntoTheLogAndWaitsForInputBeforeTheQueuedScene() {
			var sm = Harness.StartGame();
			Harness.Click("NewGame");
			Harness.Click("Start");
			var border = Get<CanvasGroup>(sm.BootState, "borderGroup").GetComponent<Animation>();
			Harness.RunUntil(() => border.IsPlaying("FlickerIn"));
			// While the border flickers in, the boot canvas does not take input.
			Assert.False(sm.BootState.GetComponent<CanvasGroup>().interactable);
			var text = sm.BootState.GetComponent<RollingText>();
			Harness.RunUntil(() => sm.BootState.GetComponent<CanvasGroup>().interactable);
			// Even once the canvas is interactable, a Continue click returns null and the state
			// stays on boot while the text is still rolling.
			Assert.Null(PlayerScreen.Click("Continue"));
			Engine.RunFrame();
			Assert.Same(sm.BootState, sm.State);
			// When rolling ends, the text holds a queued transition to Salone, and the content
			// starts with speaker and line pairs.
			Harness.RunUntil(() => text.HasQueuedSceneTransition && !text.IsRunning);
			Assert.Equal("Salone", text.QueuedScene);
			var lines = Get<RectTransform>(text, "contentTransform").GetComponentsInChildren<Text>().Select(t => t.text).ToList();
			Assert.Equal(new[] { "SYSTEM", "Frame S-9 waking. Pilot link established.", "SATURN", "Diagnostics green. Memory... patchy." }, lines.Take(4));
			// The boot lines are also recorded as a log group whose header carries the boot title.
			// Passing true includes groups that are inactive.
			var groups = sm.LogRollState.GetComponentsInChildren<GarbenexLogGroup>(true);
			Assert.Contains(groups, g => Get<Text>(g, "headerText").text.Contains("BOOTUP: Saturn", StringComparison.OrdinalIgnoreCase));
			// Two idle seconds do not advance; only Continue leaves boot and loads the queued
			// scene.
			Engine.RunSeconds(2f);
			Assert.Same(sm.BootState, sm.State);
			Harness.Click("Continue");
			Harness.RunUntil(() => sm.State is GarbenexGameState && GameScene.Instance);
			Assert.Equal("Salone", GameScene.Instance.gameObject.scene.name);
		}

		[Fact]
		public void BootWithNoQueuedSceneGoesOnToAlignmentOrToAPreparedScene() {
			// Saturn's day 2 boot text queues no scene, so the boot hands over to alignment.
			// PrepForTransition with a target scene then makes the next boot end in that scene
			// instead.
			var sm = Pilot(GarbenexCharacter.Saturn, 2);
			sm.HeadToBootSequence();
			Harness.RunUntil(() => sm.State is GarbenexAlignmentState, 60f);
			Assert.Contains("I'll decide when I have the numbers.", sm.BootState.GetComponentsInChildren<Text>(true).Select(t => t.text));
			sm.BootState.PrepForTransition(targetScene: "SP1");
			sm.HeadToBootSequence();
			Harness.RunUntil(() => sm.State is GarbenexGameState && GameScene.Instance, 60f);
			Assert.Equal("SP1", GameScene.Instance.gameObject.scene.name);
		}

		[Theory]
		[InlineData(GarbenexCharacter.LunaTerra, 0, "LTboot")]
		[InlineData(GarbenexCharacter.Pluto, 1, "Pboot")]
		[InlineData(GarbenexCharacter.Saturn, 0, "Sboot")]
		[InlineData(GarbenexCharacter.LunaTerra, 3, "LTARC2")]
		[InlineData(GarbenexCharacter.Pluto, 5, "PLUTOARC3")]
		[InlineData(GarbenexCharacter.Saturn, 7, "SATURNARC4")]
		public void BootPicksAKnownTextForEachPilotAndDay(GarbenexCharacter character, int day, string expected) {
			// Days 0 and 1 map to per-pilot boot texts, and the later days shown map to arc texts.
			// Each picked name must also be among knownTextAssets.
			var sm = Pilot(character, day);
			Assert.Equal(expected, sm.BootState.PickNextAssetName());
			Assert.Contains(Get<TextAsset[]>(sm.BootState, "knownTextAssets"), a => a.name == expected);
		}

		[Fact]
		public void AlignmentShowsBandedScoresAndHoldsTheSidebarBackAfterResults() {
			var sm = Pilot(GarbenexCharacter.LunaTerra, 1);
			GarbenexLuaStore.Instance.CelMech = 5;
			GarbenexLuaStore.Instance.CradGrace = 2;
			var al = sm.AlignmentState;
			// Entering in results mode with CelMech 5 and CradGrace 2 shows 62% and 25%, and 0%
			// for the unset score. Each image's sprite carries a banded value at or below its
			// percent, such as 62% giving cm60 and 25% giving cg20.
			al.PrepForResultsState();
			Go(al);
			Assert.Equal("62%", Get<Text>(al, "cmPercentText").text);
			Assert.Equal("25%", Get<Text>(al, "cgPercentText").text);
			Assert.Equal("0%", Get<Text>(al, "mfPercentText").text);
			Assert.Equal("cm60", Get<Image>(al, "q3Image").sprite.name);
			Assert.Equal("cg20", Get<Image>(al, "q2Image").sprite.name);
			Assert.Equal("mf0", Get<Image>(al, "q1Image").sprite.name);
			// The Mail sidebar button is absent right after the results appear and shows up after
			// a second.
			Assert.Null(PlayerScreen.Find("Mail"));
			Engine.RunSeconds(1f);
			Assert.NotNull(PlayerScreen.Find("Mail"));
		}

		[Fact]
		public void SidebarLeadsFromEveryPreMissionScreenToTheNext() {
			var sm = Pilot(GarbenexCharacter.Pluto, 0);
			Go(sm.MissionSelectState);
			// Starting from mission select, each click must land on its screen, ending back at
			// missions. Reaching the log from the sidebar must not show LogBack.
			var route = new (string button, Func<IAsyncState> screen)[] {
				("Mail", () => sm.MailState), ("Chat", () => sm.ChatState), ("Alignment", () => sm.AlignmentState),
				("Log", () => sm.LogRollState), ("Options", () => sm.OptionsState), ("Missions", () => sm.MissionSelectState),
			};
			foreach (var (button, screen) in route) {
				Harness.Click(button);
				Assert.Same(screen(), sm.State);
				if (button == "Log") Assert.Null(PlayerScreen.Find("LogBack"));
			}
		}

		[Fact]
		public void MailListsTodaysMailMarksOpenedOnesReadAndDimsThemLater() {
			var sm = Pilot(GarbenexCharacter.Saturn, 3);
			Go(sm.MailState);
			// Ordering by sibling index gives on-screen order. Each subject line is split on the
			// bold Subject prefix so only the bare subject is compared.
			var mails = sm.MailState.GetComponentsInChildren<MailItemBehaviour>().OrderBy(m => m.transform.GetSiblingIndex()).ToList();
			Assert.Equal(new[] { "Welcome aboard, Saturn", "Supply manifest", "Council session" },
				mails.Select(m => Get<Text>(m, "subjectLine").text.Split("<b>Subject:</b>  ")[1]));
			Assert.StartsWith("<b>From:</b>  Mercury, Bridge Watch\n<b>To:</b>  Saturn\n", Get<Text>(mails[0], "contentLines").text);
			Assert.False(sm.MailState.AllRead);
			var scroll = Get<ScrollRect>(sm.MailState, "scrollRect").GetComponent<CanvasGroup>();
			// Opening a mail marks it read at once and locks the list's canvas group for about a
			// second. AllRead becomes true only once all three mails are opened.
			Harness.Click("Subject: Welcome aboard, Saturn");
			Assert.False(scroll.interactable);
			Assert.True(mails[0].Read);
			Assert.False(sm.MailState.AllRead);
			Engine.RunSeconds(1f);
			Assert.True(scroll.interactable);
			Harness.Click("Subject: Supply manifest");
			Engine.RunSeconds(1f);
			Harness.Click("Subject: Council session");
			Assert.True(sm.MailState.AllRead);
			Harness.Click("Chat");
			Harness.Click("Mail");
			// After leaving for chat and returning, a read mail is dimmed to alpha 0.6.
			Assert.Equal(0.6f, mails[0].GetComponent<CanvasGroup>().alpha);
			var body = Get<Text>(mails[0], "contentLines").text;
			// Populating an existing item with a two-line string leaves its body text unchanged.
			mails[0].Populate("Subject: only two\nlines", 5, 5);
			Assert.Equal(body, Get<Text>(mails[0], "contentLines").text);
		}

		[Fact]
		public void ChatRollsTheDaysLinesOnInputClosesTheChannelAndUnlocksAllChatsSeen() {
			var sm = Pilot(GarbenexCharacter.Saturn, 0);
			// Every other chat flag is set first, so seeing Saturn's day 0 chat completes the set
			// and unlocks GARBENEX_CHAT_ALL on entry.
			foreach (var name in GarbenexChatState.AllVarNames.Where(n => n != "saw_chat_Saturn_day0")) {
				GarbenexSaveDepot.Instance.SetGameParameter(name, true);
			}
			var chat = sm.ChatState;
			Go(chat);
			Assert.True(GarbenexLuaStore.Instance.GetBool("saw_chat_Saturn_day0", false));
			SteamUserStats.GetAchievementAndUnlockTime("GARBENEX_CHAT_ALL", out bool unlocked, out _);
			Assert.True(unlocked);
			Assert.Equal("MERCURY", Get<Text>(chat, "leftNameText").text);
			Assert.Equal("Saturn, the pilot from the ring yards.", Get<Text>(chat, "rightDescriptionText").text);
			var content = chat.GetComponent<RollingText>().ContentTransform;
			// Space turns on the keyboard backing flicker, and after two seconds the ellipsis
			// group sits at half alpha.
			Input.PressKey(KeyCode.Space);
			Engine.RunFrames(3);
			Assert.True(Get<Image>(chat, "keyboardBackingFlickerImage").enabled);
			Engine.RunSeconds(2f);
			Assert.Equal(0.5f, Get<CanvasGroup>(chat, "ellipsisGroup").alpha);
			// BackQuote and two Next clicks roll out the rest. The content ends as alternating
			// crew and pilot lines followed by the channel-closed marker, and ChatDone is set.
			Input.PressKey(KeyCode.BackQuote);
			Engine.RunFrames(3);
			Harness.Click("Next");
			Harness.Click("Next");
			var lines = Enumerable.Range(0, content.childCount).Select(i => content.GetChild(i).name).ToList();
			Assert.Equal(new[] { "CrewLine(Clone)", "PilotLine(Clone)", "CrewLine(Clone)", "PilotLine(Clone)", "ChannelClosed(Clone)" }, lines);
			Assert.True(Shows("Channel Closed"));
			Assert.True(chat.ChatDone);
			Harness.Click("ChannelClosed");
			Assert.Same(sm.MissionSelectState, sm.State);
			// A day with no chat keeps the closed one.
			GarbenexLuaStore.Instance.CalendarDay = 8;
			Go(chat);
			// On day 8 no transition is left running, and the closed channel still shows.
			Assert.True(!sm.IsTransitioning && Shows("Channel Closed"));
		}

		[Fact]
		public void MissionSelectOffersTheDaysTwoMissionsAndLaunchesAConfirmedOne() {
			var sm = Pilot(GarbenexCharacter.Saturn, 0);
			// With SP1 marked played, its card shows as complete, and only two mission slots are
			// filled, so UpperRight is absent.
			GarbenexLuaStore.Instance.SetPlayedMission("SP1");
			Go(sm.MissionSelectState);
			Assert.True(Shows("SALVAGE RUN"));
			Assert.True(Shows("[MISSION COMPLETE]"));
			Assert.Null(PlayerScreen.Find("UpperRight"));
			// Selecting a mission asks for confirmation. Delay backs out and hides Launch, while
			// selecting again and launching loads LTS1.
			Harness.Click("LowerLeft");
			Harness.Click("Delay");
			Assert.Null(PlayerScreen.Find("Launch"));
			Harness.Click("LowerLeft");
			Harness.Click("Launch");
			Harness.RunUntil(() => sm.State is GarbenexGameState && GameScene.Instance);
			Assert.Equal("LTS1", GameScene.Instance.gameObject.scene.name);
		}
	}
}
