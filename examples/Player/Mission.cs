/*
 * Builds a placeholder mission scene in code. It makes a game scene object with its own menu
 * dialog, a stage of actors and effects, and a Fungus flowchart. The flowchart's Start block
 * speaks a few lines, runs a sequence of the game's commands and ends on a faction choice. The
 * tables at the top drive both the mission text and the debug picker's list of scenes. Each choice
 * leads to a block that ends with a game-over, a prototype-over or a PlaceholderMissionEnd.
 * PlaceholderMissionEnd moves the state machine on through its loading state, either to the
 * preface or to the day change.
 */
using System.Linq;
using Fungus;
using UnityEngine;
using ZalnoFen;
using static Garbenex.Player.Build;

namespace Garbenex.Player {
	public static partial class Scenes {
		/// <summary>
		/// Looked up by the last path segment of the scene name. A name that is not in the table
		/// yields the default tuple, whose null strings make BuildMission fall back to the scene
		/// name and to generic text.
		/// </summary>
		public static readonly (string scene, string title, string location, string description)[] Missions = {
			("LTS1", "Salvage Run", "Outer relay", "Strip a dead relay for parts before the drift takes it."),
			("LTS2", "Quiet Hangar", "Hangar deck", "Find out who has been sabotaging the launch rails."),
			("LTS3", "Split Council", "Council hall", "Escort the delegates through a hostile corridor."),
			("LTS4", "First Light", "Upper orbit", "Map the landing sites before the storms close in."),
			("PLT1", "Ice Haul", "Comet field", "Tow an ice block home without cracking it."),
			("PLT2", "Lost Signal", "Far relay", "Chase a distress call nobody else can hear."),
			("PLT3", "Dry Dock", "Ring yards", "Hold the yards while the council argues."),
			("PLT4", "Long Fall", "Atmosphere", "Fly the first drop probe down through the clouds."),
			("SP1", "Patrol", "Ship perimeter", "Sweep the hull for drifting debris."),
			("SP2", "Convoy", "Supply lane", "Bring the supply pods in from the outer tanks."),
			("SP3", "Standoff", "Bridge", "Keep two factions from opening fire on each other."),
			("SP4", "Landfall", "Surface", "Choose the ground the colony will stand on."),
		};

		public static readonly string[] SoloScenes = { "LTalone", "Palone", "Salone" };
		public static readonly string[] EndingScenes = { "CELESTIALMECHANICS", "CRADLESGRACES", "MEMORIALFOUNDATION", "SPECIAL" };
		// A placeholder scene whose flowchart ends with the prototype-over command.
		public const string PrototypeOverScene = "PROTOTYPEOVER";
		/// <summary>
		/// 12 missions, 3 solo scenes, 4 endings and the prototype-over scene make 20 names, in
		/// this order, and each gets one picker button.
		/// </summary>
		public static readonly string[] DebugScenes = Missions.Select(m => m.scene).Concat(SoloScenes).Concat(EndingScenes).Append(PrototypeOverScene).ToArray();

		/// <summary>
		/// Each entry holds the target block's name, the faction the menu option records and the
		/// option text.
		/// </summary>
		static readonly (string block, GarbenexFaction faction, string option)[] Choices = {
			("CelestialMechanics", GarbenexFaction.CelestialMechanics, "Follow the engineers' plan"),
			("CradlesGraces", GarbenexFaction.CradlesGraces, "Protect the crew first"),
			("MemorialFoundation", GarbenexFaction.MemorialFoundation, "Keep the record intact"),
		};

		// The placeholder mission: a GarbenexGameScene whose flowchart says a few lines, offers one option per faction and ends.
		public static void BuildMission(string sceneName) {
			// Only the last segment counts, so "Scenes/LTS2" becomes "LTS2".
			var name = sceneName.Split('/').Last();
			var root = Obj("GameScene");
			var scene = Add<GarbenexGameScene>(root);
			// The id is derived from the scene name and lists nothing to serialize.
			Id(scene, "mission-" + name.ToLowerInvariant(), false);
			var fitter = Obj("AspectFitter", root);
			Set(scene, "aspectFitterRoot", fitter);
			// Each mission scene gets its own menu dialog, built under this root.
			BuildMenuDialog(root);

			var flowchart = Add<Flowchart>(Obj("Flowchart"));
			Set(scene, "flowchart", flowchart);
			// FirstOrDefault on a tuple array returns a tuple of nulls when nothing matches, for
			// example for "Palone" or "SPECIAL". Each ?? below then picks its fallback.
			var mission = Missions.FirstOrDefault(m => m.scene == name);
			var title = mission.title ?? name;
			var ending = EndingScenes.Contains(name);
			var start = flowchart.AddBlock("Start");
			// The Start block waits for this message rather than running as soon as the flowchart
			// starts.
			start.AddEventHandler<MessageReceived>().message = "StartZalnofenGraph";
			Say(start, ending ? $"The end of the voyage: {name}." : $"Mission: {title}.", speaker: Speaker(root, "Mercury"));
			// Stage's commands are appended between the two spoken lines, so they run before
			// Saturn speaks. Narration's commands come next, then the prompt, then the menu.
			Stage(start, fitter, root, mission.location ?? name);
			Say(start, mission.description ?? "The pilot checks the frame and waits for orders.", speaker: Speaker(root, "Saturn"));
			Narration(start, root, mission.location ?? name);
			Say(start, "Three voices on the channel, three plans. Choose.");
			// Each pass adds a target block and appends one menu command to Start after all the
			// spoken lines, so the options are the Start block's last commands.
			foreach (var (blockName, faction, option) in Choices) {
				var target = flowchart.AddBlock(blockName);
				// The chosen line fades when it is done, before the block's end command runs.
				Say(target, $"You chose: {option}.", true);
				// Ending scenes end the game and the prototype-over scene ends the prototype.
				// Every other scene uses PlaceholderMissionEnd, which goes to the preface only for
				// the three solo scenes.
				if (ending) target.AddCommand<GarbenexGameOverCommand>();
				else if (name == PrototypeOverScene) target.AddCommand<GarbenexPrototypeOverCommand>();
				else target.AddCommand<PlaceholderMissionEnd>().toPreface = SoloScenes.Contains(name);
				var menu = start.AddCommand<GarbenexMenuCommand>();
				menu.SetOption(option, target);
				// The faction is set by reflection; the hangar option below leaves it unset.
				Set(menu, "faction", faction);
			}
			// Only table missions get this extra option. They show four options, while solo and
			// ending scenes show three; the menu dialog builds four option buttons.
			if (mission.title != null) {
				// An option with no faction: back to mission select without finishing the mission.
				var back = flowchart.AddBlock("BackToHangar");
				back.AddCommand<GarbenexBackToPreMission>();
				start.AddCommand<GarbenexMenuCommand>().SetOption("Return to the hangar", back);
			}
		}

		static void Say(Block block, string text, bool last = false, Character speaker = null) {
			// fadeWhenDone is true only for the last line of a choice block.
			block.AddCommand<SayCommand>().SetLine(text, speaker, fadeWhenDone: last);
		}

		static Character Speaker(GameObject root, string name) {
			// Each call makes a new Character object under the scene root.
			return Add<Character>(Obj(name, root));
		}

		static T Use<T>(Block block, params (string field, object value)[] values) where T : Command {
			// Fields are set by reflection after the command has been added to the block, using
			// the serialized field names the commands keep.
			var c = block.AddCommand<T>();
			foreach (var (field, value) in values) Set(c, field, value);
			return c;
		}

		// The stage: three pilots (inactive under the aspect fitter, which the scene wakes), a HUD line, a slash, a drifting
		// starfield, a probe, a nebula sprite and a comms feed, each driven once by one of the game's commands before the pilot speaks.
		static void Stage(Block start, GameObject fitter, GameObject root, string location) {
			// Each pilot starts inactive under the aspect fitter. It has an Animator, an Animation
			// holding a 0.5-second Nod clip, and blank sprites named after the pilot.
			PilotActor Pilot(string name) {
				var go = Obj(name, fitter, false);
				Add<Animator>(go);
				Anim(go, Clip("Nod", 0.5f));
				var pilot = Add<PilotActor>(go);
				Set(pilot, "liveImage", Img("Live", go));
				Set(pilot, "crossfadeImage", Img("Crossfade", go));
				Set(pilot, "clearSprite", Blank("clear"));
				Set(pilot, "defaultSprite", Blank(go.name.ToLowerInvariant()));
				return pilot;
			}
			var saturn = Pilot("Saturn");
			var pluto = Pilot("Pluto");
			// Luna-Terra is built, but no command here targets it.
			Pilot("Luna-Terra");
			var hud = Label("Location", root);
			var slash = Img("Slash", root).gameObject;
			Add<UnityEngine.UI.Extensions.Gradient2>(slash);
			var starfield = Obj("Starfield", root);
			Anim(starfield, Clip("Drift", 1f));
			var probe = Img("Probe", root).gameObject;
			probe.transform.localPosition = new Vector3(120f, 40f, -5f);
			var nebula = Add<SpriteRenderer>(Obj("Nebula", root));
			var comms = Add<RollingText>(Obj("Comms", root));
			// Narration later finds this RollingText with GetComponentInChildren, so Stage must
			// run before Narration.
			Set(comms, "contentTransform", Obj("Lines", comms.gameObject).transform);

			Use<SetTextCommand>(start, ("_targetObject", new GameObjectData(hud.gameObject)), ("_string", new StringData("LOCATION: " + location)));
			Use<GarbenexSlashCommand>(start, ("target", slash.GetComponent<UnityEngine.UI.Extensions.Gradient2>()));
			// The 60-second sway runs in the background and carries a name, so the StopCommand at
			// the end of Narration can stop it by that same name.
			Use<ActorRotateAdd>(start, ("actor", pluto), ("_byZ", new MaybeFloat(5f)), ("_duration", new FloatData(60f)),
				("runInBackground", true), ("tweenName", "sway"));
			// This waits for the rotation to finish, so Saturn turns to 10 degrees before the nod,
			// which waits as well.
			Use<ActorRotateTo>(start, ("actor", saturn), ("_toZ", new MaybeFloat(10f)), ("_duration", new FloatData(0.5f)), ("waitUntilFinished", true));
			Use<ActorRunAnimation>(start, ("actor", saturn), ("clipName", "Nod"), ("waitUntilFinished", true));
			Use<RunAnimationCommand>(start, ("animation", starfield.GetComponent<Animation>()), ("clipName", "Drift"));
			// The probe scales to 2x without waiting. The wait command follows, and then the reset
			// waits on its own 0.5 seconds.
			Use<ScaleCommand>(start, ("_targetObject", new GameObjectData(probe)), ("_toX", new MaybeFloat(2f)), ("_toY", new MaybeFloat(2f)),
				("_duration", new FloatData(0.5f)));
			Use<WaitCommand>(start, ("waitForClick", false));
			Use<TransformResetCommand>(start, ("_targetObject", new GameObjectData(probe)), ("_duration", new FloatData(0.5f)), ("waitUntilFinished", true));
			// Fades the nebula sprite to fully transparent white over half a second.
			Use<SpriteColor>(start, ("spriteRenderer", nebula), ("_color", new ColorData(new Color(1f, 1f, 1f, 0f))), ("_duration", new FloatData(0.5f)),
				("waitUntilFinished", true));
			Use<UnlockAchievementCommand>(start, ("achievementId", "GARBENEX_PLACEHOLDER_SORTIE"));
		}

		// After the pilot's line: a comms line, a log group for the location and two pages of big narration.
		static void Narration(Block start, GameObject root, string location) {
			var go = Obj("Narration", root);
			// The narration object starts invisible, and so does each of the two text lines below.
			Add<CanvasGroup>(go).alpha = 0f;
			var narration = Add<GarbenexBigNarration>(go);
			Set(narration, "defaultNarrationBlock", true);
			// Builds the two text slots the big narration writes into, each with its own fade
			// behaviour.
			Set(narration, "allTexts", Enumerable.Range(1, 2).Select(i => {
				var t = Label("Line" + i, go);
				Add<CanvasGroup>(t.gameObject).alpha = 0f;
				Add<AsyncCanvasGroupFadeBehaviour>(t.gameObject);
				return t;
			}).ToArray());
			// Finds the Comms RollingText that Stage put under the root and rolls one line there
			// without waiting for a click.
			Use<RollingTextSayCommand>(start, ("rollingText", root.GetComponentInChildren<RollingText>()),
				("storyText", "MERCURY: Channel open. Three plans incoming."), ("waitForClick", false));
			Use<GarbenexMarkLogGroupCommand>(start, ("groupName", location));
			// Three lines fill the first page, followed by a page break, one more line, and then
			// the narration hides.
			foreach (var line in new[] { "The frame settles into the drift.", "Far off, the relay lights blink in threes.", "Someone has to decide." }) {
				Use<GarbenexBigNarrationSay>(start, ("storyText", line), ("waitUntilFinished", true));
			}
			Use<GarbenexBigNarrationPageBreak>(start);
			Use<GarbenexBigNarrationSay>(start, ("storyText", "Whatever is chosen here will be remembered."), ("waitUntilFinished", true));
			Use<GarbenexBigNarrationHide>(start);
			// Ends the sway that ActorRotateAdd started in Stage; the handle must match its
			// tweenName.
			Use<StopCommand>(start, ("longRunHandle", "sway"));
		}
	}

	// Placeholder for the story's own scripting (scene data in the game): ends a mission by moving the
	// calendar on a day and leaving for the day change, or, after a solo mission, for the preface.
	public class PlaceholderMissionEnd : Command {
		public bool toPreface;

		public override void OnEnter() {
			// Stops the parent block before the transition starts, so the flowchart does not carry
			// on while the loading state takes over.
			if (ParentBlock) ParentBlock.Stop();
			var machine = GarbenexStateMachine.Instance;
			if (toPreface) {
				// Solo missions go to the preface without advancing the calendar.
				machine.LoadingState.TransitionThroughAndUnload(machine.PrefaceDisplayState);
				return;
			}
			// Only a non-solo mission advances the day, for example from day 3 to day 4, before
			// the day-change screen.
			GarbenexLuaStore.Instance.CalendarDay += 1;
			machine.LoadingState.TransitionThroughAndUnload(machine.DayChangeState);
		}
	}
}
