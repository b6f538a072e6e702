/*
 * Checks two framework behaviours end to end in a scene named "Framework": a Fungus block that
 * says a line and then waits for a click, and an Actor whose fade and moves overlap. Each test
 * resets the harness and builds its objects inside the LoadScene builder. It then advances time
 * before asserting.
 */
using Fungus;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using ZalnoFen;

namespace Garbenex.Tests {
	public class FrameworkTests {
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
				// The line is written to storyText, then a WaitCommand holds the block until a
				// click. Three seconds are given for the writing to finish.
				block.AddCommand<SayCommand>().SetLine("Hello, pilot.", null, false);
				block.AddCommand<WaitCommand>().waitForClick = true;
			});
			flowchart.ExecuteBlock("Start");
			Engine.RunSeconds(3f);
			Assert.Equal("Hello, pilot.", story.text);
			Block start = flowchart.FindBlock("Start");
			Assert.True(start.IsExecuting());
			Assert.IsType<WaitCommand>(start.ActiveCommand);

			// Return counts as the click, and the block must stop executing within 1 s.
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
			// A 0.5 s fade and a 1 s move run together. At 0.3 s the move is partway, with x
			// between 0.01 and 0.24 of its 0.25 target.
			TerminableYieldInstruction fade = actor.Fade(0f, 0.5f);
			TerminableYieldInstruction move = actor.Move(new Vector2(0.25f, 0f), 1f);
			Engine.RunSeconds(0.3f);
			Assert.True(move.keepWaiting);
			Assert.InRange(actor.Position.x, 0.01f, 0.24f);

			// Starting a second move ends the first one's instruction at once. The final position
			// (0, 0.5) shows that x is not kept from the cut-off move.
			TerminableYieldInstruction second = actor.Move(new Vector2(0f, 0.5f), 0.5f);
			Assert.False(move.keepWaiting);
			Harness.RunUntil(() => !second.keepWaiting && !fade.keepWaiting, 2f);
			Assert.Equal(0f, actor.Opacity, 3);
			Assert.Equal(0f, actor.Position.x, 3);
			Assert.Equal(0.5f, actor.Position.y, 3);
		}
	}
}
