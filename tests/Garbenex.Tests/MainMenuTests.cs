/*
 * Drives the game from launch through the title card, main menu, trailer, credits, options, exit
 * and debug scene picker, checking what the player would see and hear. Most tests begin with
 * Harness.StartGame and move between screens with Harness.Click, which asserts the click went
 * through and then settles. Private fields of the states are read by name through Build.Get, and
 * Group and Playing wrap lookups that several tests share.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using ZalnoFen;
using ZalnoFen.Audio;
using ZalnoFen.StateMachine.VN;

namespace Garbenex.Tests {
	public class MainMenuTests {
		/// <summary>
		/// Reads the component stored in the named field of a state and returns the CanvasGroup on
		/// that component's object.
		/// </summary>
		static CanvasGroup Group(object state, string field) {
			return Garbenex.Player.Build.Get<Component>(state, field).GetComponent<CanvasGroup>();
		}

		/// <summary>
		/// True when any AudioSource under the named conductor, at any depth, is playing.
		/// </summary>
		static bool Playing(string conductor) {
			return Conductor.GetByName(conductor).GetComponentsInChildren<AudioSource>().Any(s => s.isPlaying);
		}

		[Fact]
		public void TheTitleCardHoldsItsLogoThenCrossfadesIntoTheMainMenuWhoseNewGameLeadsToCharacterSelect() {
			// Waits for the title card rather than the menu, so StartGame cannot be used here.
			Harness.Fresh();
			Garbenex.Player.Scenes.Start();
			Harness.RunUntil(() => GarbenexStateMachine.Instance && GarbenexStateMachine.Instance.State is TitleCardState);
			var sm = GarbenexStateMachine.Instance;
			var card = (Component)sm.State;
			var menu = sm.MainMenuState;
			var logo = Garbenex.Player.Build.Get<Image>(card, "logoImage");
			// At 0.3 s the logo is fully shown and the card still holds the machine.
			Engine.RunSeconds(0.3f);
			Assert.Equal(1f, logo.color.a);
			Assert.Same(card, sm.State);
			Assert.True(card.gameObject.activeSelf);
			bool bothShown = false;
			// While waiting for the logo to drop below half alpha, records whether card and menu
			// were ever active on the same frame. By that point the machine is already in the main
			// menu state.
			Harness.RunUntil(() => {
				bothShown |= card.gameObject.activeSelf && menu.gameObject.activeSelf;
				return logo.color.a < 0.5f;
			});
			Assert.IsType<GarbenexMainMenuState>(sm.State);
			Harness.RunUntil(() => !sm.IsTransitioning);
			Assert.True(bothShown);
			Assert.False(card.gameObject.activeSelf);
			Assert.True(menu.gameObject.activeSelf);
			Assert.True(sm.TimeInState < 0.5f);
			Harness.Settle();
			Harness.Click("NewGame");
			Assert.IsType<GarbenexCharacterSelectState>(sm.State);
		}

		[Fact]
		public void TheMainMenuFadesInStaggeredShowsItsVersionAndClearsTheSessionOnReturn() {
			var sm = Harness.StartGame();
			var menu = sm.MainMenuState;
			// The build label reads version.txt under Build.TextRoot, trimmed.
			Assert.Contains("BUILD: " + System.IO.File.ReadAllText(System.IO.Path.Combine(Garbenex.Player.Build.TextRoot, "version.txt")).Trim(),
				Garbenex.Player.Screen.VisibleTexts());
			// Session data is set up first (a character, a log group, mail entries), so that
			// returning to the menu can be seen to clear it.
			GarbenexLuaStore.Instance.BootstrapIfNeeded();
			GarbenexLuaStore.Instance.SetCharacter(GarbenexCharacter.Saturn);
			sm.LogRollState.SetLogCategoryTitle("Mission");
			sm.LogRollState.AppendToLog("Pilot", "A line");
			sm.TransitionToState(sm.MailState);
			Harness.Settle();
			var mail = Garbenex.Player.Build.Get<Transform>(sm.MailState, "contentRegion");
			Assert.True(mail.childCount > 1);
			sm.TransitionToState(sm.MainMenuState);
			// The logo reaches full alpha first. Then the first root appears while the other four
			// are still at 0, and the staggered fade ends when the last one, exitRoot, reaches 1.
			Harness.RunUntil(() => menu.LogoAlpha >= 1f);
			var roots = new[] { "newGameRoot", "resumeRoot", "optionsRoot", "creditsRoot", "exitRoot" }.Select(f => Group(menu, f)).ToArray();
			Harness.RunUntil(() => roots[0].alpha > 0f);
			Assert.All(roots.Skip(1), g => Assert.Equal(0f, g.alpha));
			Harness.RunUntil(() => roots[4].alpha >= 1f);
			Assert.Equal(1f, menu.BackingAlpha);
			Assert.Equal(GarbenexCharacter.NONE, GarbenexLuaStore.Instance.Character);
			Assert.Empty(sm.LogRollState.Freeze());
			Harness.Settle();
			// After settling, the mail region is back to a single child.
			Assert.Equal(1, mail.childCount);
		}

		[Theory]
		[InlineData(KeyCode.Return)]
		[InlineData(KeyCode.Escape)]
		public void TheForcedTrailerFadesToBlackStopsTheMusicAndInputSkipsBackToTheMenu(KeyCode key) {
			var sm = Harness.StartGame();
			// Both conductors are started at once, so the trailer can be seen to stop them.
			// Setting forceAttractModeTransition sends the menu to the trailer behind a fade to
			// black.
			Conductor.GetByName("BGM").TransitionTo(GarbenexPreMissionState.DEFAULT_BGM_NAME, 0f);
			Conductor.GetByName("Drone").TransitionTo(GarbenexPreMissionState.DEFAULT_DRONE_NAME, 0f);
			Harness.Set(sm.MainMenuState, "forceAttractModeTransition", true);
			Harness.RunUntil(() => sm.FadeToBlackTransition.IsIn);
			Assert.Same(sm.TrailerState, sm.State);
			Harness.Settle();
			Assert.False(Playing("BGM") || Playing("Drone"));
			Assert.True(sm.TrailerState.GetComponent<UnityEngine.Video.VideoPlayer>().isPlaying);
			Assert.Contains("[trailer playing]", Garbenex.Player.Screen.VisibleTexts());
			// Either key skips: the machine returns to the menu, marks the trailer as terminated
			// early, and clears the black.
			Input.PressKey(key);
			Harness.Settle();
			Assert.Same(sm.MainMenuState, sm.State);
			Assert.True(sm.TrailerState.TerminatedEarly);
			Assert.Equal(0f, sm.FadeToBlackTransition.Alpha);
		}

		[Fact]
		public void ATrailerThatPlaysToItsEndReturnsByItself() {
			var sm = Harness.StartGame();
			Harness.Set(sm.MainMenuState, "forceAttractModeTransition", true);
			Harness.RunUntil(() => sm.State == (object)sm.TrailerState && !sm.IsTransitioning);
			// A 25 s limit lets the trailer play out. Ending on its own leaves TerminatedEarly
			// false and the trailer object inactive.
			Harness.RunUntil(() => sm.State == (object)sm.MainMenuState, 25f);
			Harness.Settle();
			Assert.False(sm.TrailerState.TerminatedEarly);
			Assert.False(sm.TrailerState.gameObject.activeSelf);
		}

		[Fact]
		public void ClickingTheTrailerSkipsIt() {
			var sm = Harness.StartGame();
			Harness.Set(sm.MainMenuState, "forceAttractModeTransition", true);
			// Settling first lets the trailer come up, so its skip button is there to click.
			Harness.Settle();
			Harness.Click("SkipTrailer");
			Assert.Same(sm.MainMenuState, sm.State);
			Assert.True(sm.TrailerState.TerminatedEarly);
		}

		[Fact]
		public void TheCreditsScrollFadeTheMenuLogoPlayTheirMusicAndReturn() {
			var sm = Harness.StartGame();
			var credits = sm.CreditsState;
			Harness.Click("Credits");
			Assert.Same(credits, sm.State);
			// The credits start their own BGM clip as soon as they open.
			Assert.Equal("Credits - 1. Loop", Conductor.GetByName("BGM").CurrentClipName);
			var content = (RectTransform)Group(credits, "contentGroup").transform;
			var logo = sm.MainMenuState.LogoImage.GetComponent<CanvasGroup>();
			// The menu logo stays fully shown until the content has scrolled past about 440 units,
			// then fades to 0 within 0.6 s. The credits end with the content at 1200 + 1080 =
			// 2280, within 1.
			Harness.RunUntil(() => content.anchoredPosition.y > 400f);
			Assert.Equal(1f, logo.alpha);
			Harness.RunUntil(() => logo.alpha < 1f);
			Assert.True(content.anchoredPosition.y > 440f);
			Engine.RunSeconds(0.6f);
			Assert.Equal(0f, logo.alpha);
			Assert.Same(credits, sm.State);
			Harness.RunUntil(() => sm.State == (object)sm.MainMenuState, 6f);
			Assert.Equal(1200f + 1080f, content.anchoredPosition.y, 1f);
		}

		[Fact]
		public void HoldingInputRunsTheCreditsFasterAndLetsGoOfTheClockOnLeaving() {
			var sm = Harness.StartGame();
			Harness.Click("Credits");
			// Holding Return for two frames sets timeScale to 3, and the credits then finish in
			// under 3 s. After release and leaving, timeScale is back at 1.
			Input.HoldKey(KeyCode.Return);
			Engine.RunFrames(2);
			Assert.Equal(3f, Time.timeScale);
			Harness.RunUntil(() => sm.State == (object)sm.MainMenuState, 3f);
			Input.ReleaseKey(KeyCode.Return);
			Harness.Settle();
			Assert.Equal(1f, Time.timeScale);
		}

		[Fact]
		public void OptionsFromTheMainMenuShowAndSetTheMixerVolumesInTheFullScreenLayout() {
			var sm = Harness.StartGame();
			var options = sm.OptionsState;
			var mixer = Garbenex.Player.Build.Get<UnityEngine.Audio.AudioMixer>(options, "mixer");
			// Mixer values are in decibels and the sliders are linear. So -20 dB shows as 0.1,
			// since 20·log10(0.1) = -20, and slider 0.5 sets 20·log10(0.5) ≈ -6.02 dB.
			mixer.SetFloat("MusicVolume", -20f);
			Harness.Click("Options");
			var sliders = Garbenex.Player.Screen.Sliders();
			Assert.Equal(0.1f, sliders.Single(s => s.name == "Music").value, 3);
			Assert.Null(Garbenex.Player.Screen.SetSlider("SFX", 0.5f));
			mixer.GetFloat("SFXVolume", out var db);
			Assert.Equal(-6.02f, db, 2);
			Assert.Contains("OPTIONS", Garbenex.Player.Screen.VisibleTexts());
			// Opened from the main menu, the options use the full-screen layout, without the
			// in-game Save, MainMenu or Mail buttons.
			Assert.DoesNotContain(Garbenex.Player.Screen.Buttons(), b => b.name == "Save" || b.name == "MainMenu" || b.name == "Mail");
			Harness.Click("OptionsBack");
			Assert.Same(sm.MainMenuState, sm.State);
		}

		[Fact]
		public void ExitQuitsThePlayer() {
			Harness.StartGame();
			Harness.Click("Exit");
			// Exit is checked through the engine's QuitRequested flag.
			Assert.True(Engine.QuitRequested);
		}

		[Fact]
		public void TheDebugPickerListsScenesGoesBackAndLoadsAPickThroughTheLoadingState() {
			var sm = Harness.StartGame();
			Harness.Click("MissionPicker");
			Assert.Same(sm.DebugSceneSelectState, sm.State);
			Harness.Click("DebugBack");
			Assert.Same(sm.MainMenuState, sm.State);
			Harness.Click("MissionPicker");
			// Screen_Click does not settle, so the following waits can catch the loading state
			// before the game state.
			Screen_Click("LTS1");
			Harness.RunUntil(() => sm.State == (object)sm.LoadingState);
			Harness.RunUntil(() => sm.State == (object)sm.GameState && !sm.IsTransitioning);
			Assert.Equal("LTS1", GarbenexGameScene.Instance.gameObject.scene.name);
		}

		static void Screen_Click(string name) {
			Assert.Null(Garbenex.Player.Screen.Click(name));
		}
	}
}
