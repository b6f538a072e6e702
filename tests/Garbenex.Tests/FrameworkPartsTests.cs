/*
 * Exercises engine-level building blocks one at a time in a small scene named "Parts": actors,
 * overlays, state-machine states, the log roll, Fungus flowcharts, audio proxies and scene
 * loading. Each test builds its objects inside a builder passed to Scene, which resets the harness
 * first. The test then drives time with Engine.RunSeconds, or waits with Wait and Reach, before
 * asserting. Private fields are filled by name through Harness.Set. The static actor and image
 * fields are shared between MakeActor and the actor tests, and Harness turns off parallel test
 * runs, so no two tests write them at once.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Fungus;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using ZalnoFen;
using ZalnoFen.Audio;
using ZalnoFen.Serialization;
using ZalnoFen.StateMachine.VN;
using Garbenex.Player;
using static Garbenex.Player.Build;

namespace Garbenex.Tests {
	// Framework parts no game screen calls; the tests are their callers.
	public class FrameworkPartsTests {
		/// <summary>
		/// Empty component whose only job is to give an object something to call StartCoroutine on,
		/// as the PlayAsync test does.
		/// </summary>
		class Host : MonoBehaviour { }

		/// <summary>
		/// Each call starts from Harness.Fresh, so objects from an earlier test do not carry over.
		/// The builder runs while the "Parts" scene loads, and one frame runs after it.
		/// </summary>
		static void Scene(Action builder) {
			Harness.Fresh();
			Harness.LoadScene("Parts", builder);
		}

		/// <summary>
		/// The parent is optional: with null the new object has no parent object, otherwise it is
		/// nested under the parent's game object.
		/// </summary>
		static T Make<T>(string name, Component parent = null) where T : Component => Child<T>(name, parent?.gameObject);

		/// <summary>
		/// A shorter limit than RunUntil's 30 s default: the condition must hold within 2 s of
		/// frames, or the assertion inside RunUntil fails.
		/// </summary>
		static void Wait(Func<bool> done) => Harness.RunUntil(done, 2f);

		/// <summary>
		/// The comparison is by reference. Also requiring IsTransitioning to be false means the
		/// machine has finished entering the state, not just started.
		/// </summary>
		static void Reach(VNStateMachine m, object state) => Wait(() => m.State == state && !m.IsTransitioning);

		/// <summary>
		/// Set only by MakeActor's builder and read by the actor tests afterwards; each MakeActor
		/// call replaces actor, live and fade.
		/// </summary>
		static Actor actor;
		static Image live, fade;

		/// <summary>
		/// Builds a SaveDepot, whose Instance the GarbenexActor test changes later, plus an actor
		/// of type T with its live image, crossfade image and clear sprite wired in by field name.
		/// </summary>
		static void MakeActor<T>() where T : Actor {
			Scene(() => {
				Make<SaveDepot>("Depot");
				actor = Make<T>("Kai");
				Harness.Set(actor, "liveImage", live = Make<Image>("Live"));
				Harness.Set(actor, "crossfadeImage", fade = Make<Image>("Crossfade"));
				Harness.Set(actor, "clearSprite", Blank("clear"));
			});
		}

		[Fact]
		public void ActorCrossfadesScalesAndRestoresItsStash() {
			MakeActor<Actor>();
			// A known cached scale of one is set first, and the test expects ResetActor to bring
			// Scale2.x back to 1 after scaling to 2.
			Harness.Set(actor.AsyncScaleBehaviour, "cachedScale", new MaybeVector3(1f, 1f, 1f));
			actor.ChangeImage(Blank("calm"));
			// A one-second change follows an instant one, so there is an old image to crossfade
			// from. At 0.5 s the live image's alpha is expected to be midway, between 0.3 and 0.7.
			actor.ChangeImage(Blank("angry"), 1f);
			actor.Scale(new Vector2(2f, 2f), 1f);
			Engine.RunSeconds(0.5f);
			Assert.InRange(live.color.a, 0.3f, 0.7f);
			// 0.5 + 0.6 = 1.1 s is past the 1 s scale, so Scale2.x should sit at 2.
			Engine.RunSeconds(0.6f);
			Assert.Equal(2f, actor.Scale2.x, 3);
			// SaveStash records image and scale, and ResetActor clears them (empty name, scale 1).
			// LoadStash must then bring back the "angry" image.
			actor.SaveStash();
			actor.ResetActor();
			Assert.Equal("", actor.ImageName);
			Assert.Equal(1f, actor.Scale2.x, 3);
			actor.LoadStash();
			Assert.Equal("angry", actor.ImageName);
			// An AsyncRotateBehaviour added to an object that is already turned must report that
			// transform's 30° z angle as its Rotation.
			var turned = Obj("Turned");
			turned.transform.localEulerAngles = new Vector3(0f, 0f, 30f);
			Assert.Equal(30f, turned.AddComponent<AsyncRotateBehaviour>().Rotation.z, 3);
		}

		[Fact]
		public void ATakeoverDismissedWhileFadingInEndsHidden() {
			AnimationTakeover takeover = null;
			Scene(() => {
				var scroll = Make<ScrollRect>("Scroll");
				scroll.content = Make<CanvasGroup>("Content", scroll).GetComponent<RectTransform>();
				takeover = Make<AnimationTakeover>("Takeover");
				Harness.Set(takeover, "scrollRect", scroll);
				Harness.Set(takeover, "fakeContent", Obj("Fake"));
				Anim(takeover.gameObject, Clip("Scrub", 10f));
			});
			takeover.RunAnimation();
			Engine.RunSeconds(1.5f);
			takeover.Dismiss();
			Engine.RunSeconds(2f);
			var group = takeover.GetComponent<CanvasGroup>();
			Assert.Equal((0f, false, false, false), (group.alpha, group.blocksRaycasts, takeover.Running, takeover.Presenting));
		}

		[Fact]
		public void ARuntimeAssetDatabaseAnswersLookupsBeforeAnyLoad() {
			// A database that has loaded nothing must still answer: it does not even hold itself,
			// and id 1 maps to null.
			var db = new RuntimeAssetDatabase();
			Assert.False(db.HasObject(db));
			Assert.Null(db.GetObject(1));
		}

		[Fact]
		public void GarbenexActorShowsHiddenHoldsOldLoadsAtOnce() {
			// Starts faded out. The one-second ChangeImage is expected to set Opacity to 1 at once
			// and fade the live image in instead, reaching about half alpha at 0.5 s.
			MakeActor<GarbenexActor>();
			actor.Fade(0f);
			actor.ChangeImage(Blank("calm"), 1f);
			Assert.Equal(1f, actor.Opacity, 3);
			Engine.RunSeconds(0.5f);
			Assert.InRange(live.color.a, 0.3f, 0.7f);
			Engine.RunSeconds(0.6f);
			// A second change while the actor is shown keeps the live image fully opaque and fades
			// through the crossfade image instead.
			actor.ChangeImage(Blank("angry"), 1f);
			Engine.RunSeconds(0.5f);
			Assert.Equal(1f, live.color.a, 3);
			Assert.InRange(fade.color.a, 0.3f, 0.7f);
			Engine.RunSeconds(0.6f);
			// Writing the depot's auto-property backing field makes it report loading. ChangeImage
			// is then expected to return an instruction that has already finished, with the sprite
			// already swapped.
			Harness.Set(SaveDepot.Instance, "<IsLoading>k__BackingField", true);
			Assert.False(actor.ChangeImage(Blank("sad"), 1f).keepWaiting);
			Assert.Equal("sad", live.sprite.name);
		}

		[Fact]
		public void CreditsHoldSkipOnClickEndAtMainMenu() {
			// Two credits panes: after 1 s the first is shown alone, a click starts its fade, and
			// by 5 s the second is fully shown.
			VNStateMachine machine = null;
			VNCreditsState credits = null;
			CanvasGroup a = null, b = null;
			Scene(() => {
				machine = Make<VNStateMachine>("Machine");
				credits = Make<VNCreditsState>("Credits");
				Harness.Set(credits, "creditsPanes", new[] { a = Make<CanvasGroup>("1"), b = Make<CanvasGroup>("2") });
				Harness.Set(machine, "initialState", credits);
				Harness.Set(machine, "mainMenuState", Make<AsyncStateBehaviour>("Menu"));
			});
			Engine.RunSeconds(1f);
			Assert.Equal((1f, 0f), (a.alpha, b.alpha));
			credits.OnClick();
			Engine.RunSeconds(1f);
			Assert.InRange(a.alpha, 0.01f, 0.99f);
			Engine.RunSeconds(4f);
			Assert.Equal((0f, 1f), (a.alpha, b.alpha));
			// The credits still hold the machine after the last pane appears; the move to the main
			// menu must come within the next 4 s.
			Assert.Same(credits, machine.State);
			Harness.RunUntil(() => machine.State == (object)machine.MainMenuState, 4f);
		}

		[Fact]
		public void LogRollRecyclesOldestAndReplacesLast() {
			VNLogRollState log = null;
			RectTransform lines = null;
			Scene(() => {
				log = Make<VNLogRollState>("Log");
				Harness.Set(log, "textLinePrefabTemplate", Engine.NewPrefab("Line").AddComponent<Text>().gameObject);
				Harness.Set(log, "putTheTextLinesHere", lines = Make<RectTransform>("Lines"));
				Harness.Set(log, "scrollRect", Make<ScrollRect>("Scroll"));
				Harness.Set(log, "maxLineBuffer", 2);
			});
			log.AppendToLog("A", "1");
			log.AppendToLog(null, "2");
			log.AppendToLog("B", "3");
			log.ReplaceLastLine("B", "4");
			// Only active objects are read, so a line object that is kept but switched off is not
			// counted.
			var shown = lines.GetComponentsInChildren<Text>().Where(t => t.gameObject.activeSelf).Select(t => t.text);
			Assert.Equal(new[] { "2", "<b>B</b>: 4" }, shown);
		}

		[Fact]
		public void ConfirmationRunsActionsCommandGoesBack() {
			// The machine must be resting in the menu before each Show call. The first dialog
			// fills one button, the second fills two, and picked records which actions ran, in
			// order.
			VNStateMachine machine = null;
			GenericConfirmationOverlay confirm = null;
			AsyncStateBehaviour menu = null;
			var buttons = new List<GenericConfirmationOverlay.ButtonSet>();
			Scene(() => {
				machine = Make<VNStateMachine>("Machine");
				Harness.Set(machine, "initialState", menu = Make<AsyncStateBehaviour>("Menu"));
				confirm = Make<GenericConfirmationOverlay>("Confirm");
				Harness.Set(confirm, "titleText", Label("Title", confirm.gameObject));
				for (int i = 0; i < 2; i++) {
					buttons.Add(new GenericConfirmationOverlay.ButtonSet { button = Btn("B" + i, confirm.gameObject, ""), buttonText = Label("T" + i, confirm.gameObject) });
				}
				Harness.Set(confirm, "buttons", buttons);
			});
			Reach(machine, menu);
			string picked = "";
			confirm.ShowWithOption("Quit?", null, "Yes", () => picked += "1");
			Reach(machine, confirm);
			// Button 0 runs the single option's action, adding "1". Tab is then pressed, and the
			// machine is expected back at the menu before the two-option dialog opens.
			buttons[0].button.onClick.Invoke();
			Input.PressKey(KeyCode.Tab);
			Reach(machine, menu);
			confirm.ShowWithOptions("Save?", "Slot 1", "Keep", () => picked += "2", "Overwrite", () => picked += "3");
			Reach(machine, confirm);
			// Button 1 maps to the second option, so "3" is added and "2" is not, giving "13".
			buttons[1].button.onClick.Invoke();
			Assert.Equal("13", picked);
		}

		[Fact]
		public void LegacyActorFadesByNameWithBGAndNameRules() {
			LegacyCharacterActor cast = null;
			Scene(() => {
				cast = Make<LegacyCharacterActor>("Cast");
				foreach (string n in new[] { "BG-a", "BG-b-x", "Kai-a", "Kai-b" }) {
					Make<SpriteRenderer>(n, cast);
				}
				Harness.Set(cast, "collectChildrenOnAwake", true);
			});
			SpriteRenderer R(string n) => cast.GetChildByName(n);
			cast.TransitionTo("BG-a");
			// From one BG child to another, the old one stays at full alpha while the new one
			// comes in. Cancelling midway snaps the new child to alpha 1 and deactivates the old
			// one.
			var next = cast.TransitionTo("BG-b-x", 1f);
			Engine.RunSeconds(0.5f);
			Assert.Equal(1f, R("BG-a").color.a, 3);
			cast.CancelTransition(next);
			Assert.Equal(1f, R("BG-b-x").color.a, 3);
			Assert.False(R("BG-a").gameObject.activeSelf);
			// From a BG child to a Kai child, the old one fades, with alpha strictly between 0.01
			// and 0.99 at 0.5 s, and is then deactivated.
			cast.TransitionTo("Kai-a", 1f);
			Engine.RunSeconds(0.5f);
			Assert.InRange(R("BG-b-x").color.a, 0.01f, 0.99f);
			Wait(() => !R("BG-b-x").gameObject.activeSelf);
			// Kai to Kai behaves like BG to BG: the old child holds alpha 1 until it is switched
			// off.
			cast.TransitionTo("Kai-b", 1f);
			Engine.RunSeconds(0.5f);
			Assert.Equal(1f, R("Kai-a").color.a, 3);
			Wait(() => !R("Kai-a").gameObject.activeSelf);
			// Hide over 0.5 s must leave no live component, and Wait bounds this at 2 s.
			cast.Hide(0.5f);
			Wait(() => !cast.LiveComponent);
		}

		[Fact]
		public void FlowchartDeleteAndClear() {
			Flowchart flowchart = null;
			Scene(() => {
				flowchart = Make<Flowchart>("Flowchart");
				Block start = flowchart.AddBlock("Start");
				start.AddEventHandler<MessageReceived>();
				start.AddCommand<WaitCommand>();
				flowchart.AddBlock("Other").AddCommand<WaitCommand>();
			});
			flowchart.FindBlock("Other").Delete();
			// A frame is run before counting, so the removal has taken effect.
			Engine.RunFrame();
			Assert.Equal("Start", flowchart.GetComponents<Block>().Single().BlockName);
			// Four behaviours remain after deleting Other: the Flowchart, the Start block, its
			// handler and its WaitCommand.
			Assert.Equal(4, flowchart.GetComponents<MonoBehaviour>().Length);
			flowchart.Clear();
			Engine.RunFrame();
			// Clear removes every block, handler and command, leaving the Flowchart as the only
			// behaviour.
			Assert.Same(flowchart, flowchart.GetComponents<MonoBehaviour>().Single());
		}

		[Fact]
		public void PlayAsyncEndsAfterOnePlay() {
			Animator animator = null;
			Scene(() => animator = Make<Animator>("Door"));
			bool done = false;
			IEnumerator Run() {
				yield return animator.PlayAsync("Open");
				done = true;
			}
			// The coroutine needs a MonoBehaviour to run on, hence the Host added to the
			// animator's object.
			animator.gameObject.AddComponent<Host>().StartCoroutine(Run());
			// The wait has not finished at 0.9 s but finishes within another 0.3 s, so it ends
			// after one play rather than at once or never.
			Engine.RunSeconds(0.9f);
			Assert.False(done);
			Harness.RunUntil(() => done, 0.3f);
		}

		[Fact]
		public void PrefabSerializerInitializesInactiveIds() {
			// Two random GUID strings. The loop nests each new PFUniqueId under the previous node,
			// giving root, child and grandchild.
			string[] guids = { Guid.NewGuid() + "", Guid.NewGuid() + "" };
			Scene(() => {
				Component node = Make<PFUniqueId>("Prefab");
				Harness.Set(node, "guid", "root-" + guids[0]);
				foreach (string g in guids) {
					Harness.Set(node = Make<PFUniqueId>(g, node), "guid", g);
				}
				// Here node is the grandchild, so this switches off the child and, with it, the
				// grandchild. The serializer added at the root must still register both ids.
				node.transform.parent.gameObject.SetActive(false);
				node.transform.root.gameObject.AddComponent<PFPrefabSerializer>();
			});
			Assert.All(guids, g => Assert.Contains(PFUniqueId.UniqueIds, id => id.Guid == g));
		}

		[Fact]
		public void LoneMissionLoadsGlobalUIOnce() {
			Harness.Fresh();
			Scenes.Register();
			Action mission = () => {
				Scenes.BuildMission("LTS1");
				new GameObject("EnsureUI").AddComponent<GarbenexEnsureUIBehaviour>();
			};
			Harness.LoadScene("LTS1", mission);
			Engine.RunFrames(5);
			SceneManager.RegisterBuilder("LTS2", mission);
			SceneManager.LoadScene("LTS2", LoadSceneMode.Additive);
			Engine.RunFrames(5);
			// Scene order as loaded, compared as asset paths of the form Assets/<name>.unity.
			var paths = Enumerable.Range(0, SceneManager.sceneCount).Select(i => SceneManager.GetSceneAt(i).path);
			Assert.Equal(new[] { "LTS1", Scenes.GlobalUI, "LTS2" }.Select(n => "Assets/" + n + ".unity"), paths);
		}

		[Fact]
		public void HighContrastRaisesOncePerChange() {
			AccessibilityDepot depot = null;
			Scene(() => depot = Make<AccessibilityDepot>("Accessibility"));
			// The second true is a repeat and must not raise the event, so true then false gives
			// 2. The handler is removed before asserting, because the event is static and would
			// outlive the test.
			int raised = 0;
			Action count = () => raised++;
			AccessibilityDepot.AccessibilityOptionsChanged += count;
			depot.HighContrast = true;
			depot.HighContrast = true;
			depot.HighContrast = false;
			AccessibilityDepot.AccessibilityOptionsChanged -= count;
			Assert.Equal(2, raised);
		}

		[Fact]
		public void AudioPlugFindsPortPlaysStopsSetsVolume() {
			// The plug's name override matches the name of the AudioSource object that carries the
			// port. One frame is run before use, so the plug has had a frame in which to find it.
			AudioSourceProxyPlug plug = null;
			AudioSource source = null;
			Scene(() => {
				Harness.Set(plug = Make<AudioSourceProxyPlug>("Plug"), "nameOverride", "PartsTheme");
				source = Make<AudioSource>("PartsTheme");
				source.gameObject.AddComponent<AudioSourceProxyPort>();
			});
			Engine.RunFrame();
			// A 10 s clip keeps the source playing through the Play and Volume checks.
			source.clip = Sound("theme", 10f);
			plug.Play();
			Assert.True(source.isPlaying);
			plug.Volume = 0.25f;
			Assert.Equal(0.25f, source.volume);
			plug.Stop();
			Assert.False(source.isPlaying);
		}
	}
}
