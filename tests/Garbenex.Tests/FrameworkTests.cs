using System;
using System.IO;
using Fungus;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using ZalnoFen;
using ZalnoFen.Serialization;
using ZalnoFen.StateMachine.VN;

namespace Garbenex.Tests {
	public class FrameworkTests {
		[Fact]
		public void TitleCardHandsOverToMainMenuAfterItsHoldTimeAsACrossfade() {
			Harness.Fresh();
			TitleCardState title = null;
			AsyncStateBehaviour menu = null;
			VNStateMachine machine = null;
			Harness.LoadScene("Framework", () => {
				machine = new GameObject("Machine").AddComponent<VNStateMachine>();
				title = new GameObject("Title", typeof(CanvasGroup)).AddComponent<TitleCardState>();
				Harness.Set(title, "logoImage", new GameObject("Logo").AddComponent<Image>());
				menu = new GameObject("Menu", typeof(CanvasGroup)).AddComponent<AsyncStateBehaviour>();
				Harness.Set(machine, "initialState", title);
				Harness.Set(machine, "mainMenuState", menu);
			});
			Engine.RunSeconds(0.3f);
			Assert.Same(title, machine.State);
			Assert.True(title.gameObject.activeSelf);

			bool bothShown = false;
			Harness.RunUntil(() => {
				bothShown |= title.gameObject.activeSelf && menu.gameObject.activeSelf;
				return machine.State == (object)menu && !machine.IsTransitioning;
			});
			Assert.True(bothShown);
			Assert.False(title.gameObject.activeSelf);
			Assert.True(menu.gameObject.activeSelf);
			Assert.True(machine.TimeInState < 0.5f);
		}

		[Fact]
		public void SayThenWaitWritesTheLineAndWaitsForAClick() {
			Harness.Fresh();
			Text story = null;
			Flowchart flowchart = null;
			Harness.LoadScene("Framework", () => {
				var dialog = new GameObject("SayDialog", typeof(CanvasGroup)).AddComponent<ZalnoFen.SayDialog>();
				story = new GameObject("StoryText").AddComponent<Text>();
				story.transform.SetParent(dialog.transform, false);
				Harness.Set(dialog, "storyText", story);
				flowchart = new GameObject("Flowchart").AddComponent<Flowchart>();
				Block block = flowchart.AddBlock("Start");
				block.AddCommand<SayCommand>().SetLine("Hello, pilot.", null, false);
				block.AddCommand<WaitCommand>().waitForClick = true;
			});
			flowchart.ExecuteBlock("Start");
			Engine.RunSeconds(3f);
			Assert.Equal("Hello, pilot.", story.text);
			Block start = flowchart.FindBlock("Start");
			Assert.True(start.IsExecuting());
			Assert.IsType<WaitCommand>(start.ActiveCommand);

			Input.PressKey(KeyCode.Return);
			Harness.RunUntil(() => !start.IsExecuting(), 1f);
		}

		[Fact]
		public void ActorFadeAndMoveReachTheirTargetsAndANewMoveEndsTheRunningOne() {
			Harness.Fresh();
			Actor actor = null;
			Harness.LoadScene("Framework", () => {
				actor = new GameObject("Actor").AddComponent<Actor>();
			});
			TerminableYieldInstruction fade = actor.Fade(0f, 0.5f);
			TerminableYieldInstruction move = actor.Move(new Vector2(0.25f, 0f), 1f);
			Engine.RunSeconds(0.3f);
			Assert.True(move.keepWaiting);
			Assert.InRange(actor.Position.x, 0.01f, 0.24f);

			TerminableYieldInstruction second = actor.Move(new Vector2(0f, 0.5f), 0.5f);
			Assert.False(move.keepWaiting);
			Harness.RunUntil(() => !second.keepWaiting && !fade.keepWaiting, 2f);
			Assert.Equal(0f, actor.Opacity, 3);
			Assert.Equal(0f, actor.Position.x, 3);
			Assert.Equal(0.5f, actor.Position.y, 3);
		}

		[Fact]
		public void SaveDepotSavesAndLoadsASlotThroughES2FilesAndKeepsGameParameters() {
			string dir = Harness.Fresh();
			SaveDepot depot = null;
			GameObject door = null;
			Harness.LoadScene("Framework", () => {
				depot = new GameObject("Depot").AddComponent<SaveDepot>();
				door = new GameObject("Door");
				Harness.Set(door.AddComponent<PFUniqueId>(), "guid", "door-guid");
			});
			depot.Initialize(dir);
			depot.SetGameParameter("SeenEnding", true);
			depot.Save("slot1", takeScreenshot: false, appendDescription: "Hangar");
			Assert.True(depot.HasSave("slot1"));
			Assert.NotEmpty(Directory.GetFiles(dir));
			Assert.Equal("Hangar", depot.GetDescription("slot1"));

			door.SetActive(false);
			depot.Load("slot1");
			Assert.True(door.activeSelf);

			Harness.Fresh();
			Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", dir);
			Harness.LoadScene("Framework", () => depot = new GameObject("Depot").AddComponent<SaveDepot>());
			depot.Initialize(dir);
			Assert.True(depot.GetGameParameterBool("SeenEnding"));
			Assert.False(depot.HasSave("slot2"));
		}

		[Fact]
		public void AnUnlockedAchievementReachesSteamThroughSocialReportProgress() {
			Harness.Fresh();
			VNStateMachine machine = null;
			Harness.LoadScene("Framework", () => {
				new GameObject("Depot").AddComponent<SaveDepot>();
				machine = new GameObject("Machine").AddComponent<VNStateMachine>();
			});
			Engine.RunFrame();
			Assert.True(SteamManager.Initialized);
			machine.UnlockAchievement("GARBENEX_DECISION");
			Engine.RunFrames(3);
			Steamworks.SteamUserStats.GetAchievementAndUnlockTime("GARBENEX_DECISION", out bool achieved, out uint _);
			Assert.True(achieved);
		}
	}
}
