using System.Linq;
using Fungus;
using UnityEngine;
using ZalnoFen;
using static Garbenex.Player.Build;

namespace Garbenex.Player {
	public static partial class Scenes {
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
		public static readonly string[] DebugScenes = Missions.Select(m => m.scene).Concat(SoloScenes).Concat(EndingScenes).ToArray();

		static readonly (string block, GarbenexFaction faction, string option)[] Choices = {
			("CelestialMechanics", GarbenexFaction.CelestialMechanics, "Follow the engineers' plan"),
			("CradlesGraces", GarbenexFaction.CradlesGraces, "Protect the crew first"),
			("MemorialFoundation", GarbenexFaction.MemorialFoundation, "Keep the record intact"),
		};

		// The placeholder mission: a GarbenexGameScene whose flowchart says a few lines, offers one option per faction and ends.
		public static void BuildMission(string sceneName) {
			var name = sceneName.Split('/').Last();
			var root = Obj("GameScene");
			var scene = Add<GarbenexGameScene>(root);
			Id(scene, "mission-" + name.ToLowerInvariant(), false);
			var fitter = Obj("AspectFitter", root);
			Set(scene, "aspectFitterRoot", fitter);
			Set(scene, "spriteRoot", Obj("Sprites", root));
			foreach (var slot in new[] { "ulRoot", "llRoot", "urRoot", "lrRoot", "centerRoot", "ltRoot", "plutoRoot", "saturnRoot",
				"europaRoot", "marsRoot", "mercuryRoot", "hallimedeRoot", "iapetusRoot" }) {
				Set(scene, slot, Obj(slot, fitter, false).transform);
			}
			Img("Background", root);

			var flowchart = Add<Flowchart>(Obj("Flowchart"));
			Set(scene, "flowchart", flowchart);
			var mission = Missions.FirstOrDefault(m => m.scene == name);
			var title = mission.title ?? name;
			var ending = EndingScenes.Contains(name);
			var start = flowchart.AddBlock("Start");
			start.AddEventHandler<MessageReceived>().message = "StartZalnofenGraph";
			Say(start, ending ? $"The end of the voyage: {name}." : $"Mission: {title}.");
			Say(start, mission.description ?? "The pilot checks the frame and waits for orders.");
			Say(start, "Three voices on the channel, three plans. Choose.");
			foreach (var (blockName, faction, option) in Choices) {
				var target = flowchart.AddBlock(blockName);
				Say(target, $"You chose: {option}.", true);
				if (ending) target.AddCommand<GarbenexGameOverCommand>();
				else target.AddCommand<PlaceholderMissionEnd>().toPreface = SoloScenes.Contains(name);
				var menu = start.AddCommand<GarbenexMenuCommand>();
				menu.SetOption(option, target);
				Set(menu, "faction", faction);
			}
		}

		static void Say(Block block, string text, bool last = false) {
			block.AddCommand<SayCommand>().SetLine(text, fadeWhenDone: last);
		}
	}

	// Placeholder for the story's own scripting (scene data in the game): ends a mission by moving the
	// calendar on a day and leaving for the day change, or, after a solo mission, for the preface.
	public class PlaceholderMissionEnd : Command {
		public bool toPreface;

		public override void OnEnter() {
			if (ParentBlock) ParentBlock.Stop();
			var machine = GarbenexStateMachine.Instance;
			if (toPreface) {
				machine.LoadingState.TransitionThroughAndUnload(machine.PrefaceDisplayState);
				return;
			}
			GarbenexLuaStore.Instance.CalendarDay += 1;
			machine.LoadingState.TransitionThroughAndUnload(machine.DayChangeState);
		}
	}
}
