/*
 * Builds the GlobalUI scene in code. It makes a 1920 by 1080 canvas holding the shared backgrounds
 * and a state machine object with one child per screen. It adds the say dialog on the game state,
 * a fade-to-black overlay, and the objects for saving, input, camera and audio. The helpers share
 * three static fields that BuildGlobalUI sets up: machineRoot parents every state, backgrounds is
 * shared by the screens that show them, and parts lists the built states and the fade. The
 * machine's initial and main menu states are set directly, and WireByType then fills its other
 * empty references by type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Garbenex.UI;
using InControl;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
using UnityEngine.Video;
using ZalnoFen;
using ZalnoFen.Audio;
using ZalnoFen.Serialization;
using ZalnoFen.StateMachine.VN;
using ZalnoFen.UI;
using static Garbenex.Player.Build;

namespace Garbenex.Player {
	// The scene builders that stand in for the game's scene files: GlobalUI and the placeholder missions.
	public static partial class Scenes {
		public const string GlobalUI = "GARBENEX/Scenes/GlobalUI";

		public static void Register() {
			SceneManager.RegisterBuilder(GlobalUI, BuildGlobalUI);
			SceneManager.FallbackBuilder = BuildMission;
		}

		// Registers the builders and loads GlobalUI, as the player does at start.
		public static void Start() {
			// Unlike ConsolePlayer.Run, this neither captures output nor runs any frames.
			Register();
			SceneManager.LoadScene(GlobalUI);
		}

		/// <summary>
		/// BuildGlobalUI sets this before BuildStates, since State&lt;T&gt; parents every state to
		/// it.
		/// </summary>
		static GameObject machineRoot;
		static LegacyImageCharacterActor backgrounds;
		/// <summary>
		/// Holds every state and the fade transition. WireByType searches it by type, and so do the
		/// lookups for the Game, title, main menu and credits states.
		/// </summary>
		static readonly List<Component> parts = new List<Component>();

		static T State<T>(string name) where T : AsyncStateBehaviour {
			var go = Obj(name, machineRoot);
			Add<CanvasGroup>(go);
			var s = Add<T>(go);
			// Adding the state here is what makes it available to WireByType and to the lookups by
			// type.
			parts.Add(s);
			return s;
		}

		// A pre-mission screen: the shared backgrounds, a content group, and optionally its present clip and sidebar.
		static T Page<T>(string name, bool present = false, bool sidebar = false) where T : GarbenexPreMissionState {
			var s = State<T>(name);
			// Every page gets the same backgrounds actor that BuildGlobalUI built before the
			// states.
			Set(s, "backgrounds", backgrounds);
			// The Content group is a child of the state; Credits later reads it back through this
			// field name.
			Set(s, "contentGroup", Group("Content", s.gameObject));
			if (present) Anim(s.gameObject, Clip("Present", 0.5f));
			if (sidebar) Sidebar(s.gameObject);
			return s;
		}

		static void Sidebar(GameObject parent) {
			var go = Obj("Sidebar", parent);
			var bar = Add<GarbenexSidebarBehaviour>(go);
			// No arguments are passed, so each handler must be a public parameterless method on
			// the sidebar behaviour, or Wire throws while the scene is built.
			Btn("Mail", go, "Mail", bar, "OnMailClicked");
			Btn("Chat", go, "Chat", bar, "OnChatClicked");
			Btn("Alignment", go, "Alignment", bar, "OnAlignmentClicked");
			Btn("Missions", go, "Missions", bar, "OnMissionSelectClicked");
			Btn("Log", go, "Log", bar, "OnLogClicked");
			Btn("Options", go, "Options", bar, "OnOptionsClicked");
		}

		static GameObject Prefab(string name) {
			var p = Engine.NewPrefab(name);
			// Prefabs are not made through Obj, so their RectTransform is added here.
			p.AddComponent<RectTransform>();
			return p;
		}

		static ScrollRect Scroll(GameObject parent, out GameObject content) {
			var go = Obj("Scroll", parent);
			Add<CanvasGroup>(go);
			var sr = Add<ScrollRect>(go);
			content = Obj("Content", go);
			// The cast holds because Obj always creates a RectTransform.
			sr.content = (RectTransform)content.transform;
			return sr;
		}

		public static void BuildGlobalUI() {
			// Cleared so that a rebuild does not keep parts from an earlier build. Those old parts
			// would give WireByType two matches per type and leave those fields empty.
			parts.Clear();
			var canvas = Obj("Canvas");
			Add<Canvas>(canvas);
			((RectTransform)canvas.transform).sizeDelta = new Vector2(1920, 1080);
			backgrounds = Add<LegacyImageCharacterActor>(Obj("Backgrounds", canvas));
			// Four background images, such as "saturn_bg", in this order, all under the
			// Backgrounds object.
			Set(backgrounds, "components", new[] { "generic", "saturn_bg", "luna-terra_bg", "pluto_bg" }
				.Select(n => (Component)Img(n, backgrounds.gameObject)).ToList());
			machineRoot = Obj("StateMachine", canvas);
			((RectTransform)machineRoot.transform).sizeDelta = new Vector2(1920, 1080);
			var machine = Add<GarbenexStateMachine>(machineRoot);
			// BuildStates must run before BuildDialogs, which takes the Game state's object from
			// parts.
			BuildStates();
			BuildDialogs(parts.OfType<GarbenexGameState>().First().gameObject);
			var fade = Obj("FadeToBlack", canvas);
			Add<Image>(fade).color = Color.black;
			Add<CanvasGroup>(fade).alpha = 0f;
			// The fade transition joins parts so that WireByType can assign it.
			parts.Add(Add<FadeToBlackTransition>(fade));
			// BuildSystems runs after the states because it looks up the credits state in parts.
			BuildSystems();
			// Set before WireByType, which leaves any field already holding an object untouched.
			Set(machine, "initialState", parts.OfType<TitleCardState>().First());
			Set(machine, "mainMenuState", parts.OfType<GarbenexMainMenuState>().First());
			WireByType(machine);
		}

		// The inspector wiring of the state machine: each empty reference field gets the one part of its type.
		static void WireByType(object target) {
			// Walks from the concrete type up to MonoBehaviour, not including it. DeclaredOnly
			// visits each field once, at the level that declares it.
			for (var t = target.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType) {
				foreach (var f in t.GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public
					| System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly)) {
					// Skips fields that are not typed as components and fields that already hold a
					// live object.
					if (!typeof(Component).IsAssignableFrom(f.FieldType) || f.GetValue(target) as UnityEngine.Object) continue;
					// Only fields the inspector would show are filled: public fields, or private
					// fields marked [SerializeField].
					if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), false)) continue;
					var fits = parts.Where(p => f.FieldType.IsInstanceOfType(p)).ToList();
					// Exactly one match is needed. A field typed as GarbenexPreMissionState would
					// match every page and stay empty, and a type with no part in the list stays
					// empty too.
					if (fits.Count == 1) f.SetValue(target, fits[0]);
				}
			}
		}

		static void BuildStates() {
			var title = State<TitleCardState>("TitleCard");
			// The logo image is wired, while the studio line is a plain label the state does not
			// reference.
			Set(title, "logoImage", Img("Logo", title.gameObject));
			Label("Studio", title.gameObject, "ZALNOFEN presents");
			MainMenu();
			var trailer = State<GarbenexTrailerState>("Trailer");
			var video = Add<VideoPlayer>(trailer.gameObject);
			// The video player gets a length of 20 seconds.
			video.length = 20.0;
			Set(trailer, "videoPlayer", video);
			Label("Caption", trailer.gameObject, "[trailer playing]");
			// The Skip button calls the trailer state's OnClick.
			Btn("SkipTrailer", trailer.gameObject, "Skip", trailer, "OnClick");
			CharacterSelect();
			BootSplash();
			Boot();
			var loading = State<GarbenexLoadingState>("Loading");
			Set(loading, "backgrounds", backgrounds);
			// The loading state shares the backgrounds with the pages, although it is a plain
			// state rather than a page.
			Set(loading, "backingImage", Img("Backing", loading.gameObject));
			Label("Text", loading.gameObject, "LOADING...");
			var game = State<GarbenexGameState>("Game");
			var bar = Obj("GameBar", game.gameObject);
			// The game bar's buttons call a bridge behaviour rather than the game state itself.
			var bridge = Add<GarbenexGameUIBridge>(bar);
			Btn("GameOptions", bar, "Options", bridge, "OnOptionsPressed");
			Btn("GameLog", bar, "Log", bridge, "OnLogClicked");
			Preface();
			var day = State<GarbenexDayChangeState>("DayChange");
			Set(day, "border", Img("Border", day.gameObject));
			Set(day, "textLabel", Label("Day", day.gameObject));
			MissionSelect();
			Alignment();
			Mail();
			Chat();
			Log();
			Options();
			SaveLoad();
			Credits();
			// The prototype-done screen is a page, so it also gets the backgrounds and a content
			// group.
			var done = Page<GarbenexPrototypeDoneState>("PrototypeDone");
			Label("Thanks", done.gameObject, "Thank you for playing the prototype!");
			Btn("DoneMainMenu", done.gameObject, "Main Menu", done, "OnMainMenuClicked");
			Btn("Link", done.gameObject, "Visit the studio", done, "OnLinkClicked");
			Btn("Restart", done.gameObject, "Restart", done, "OnRestartClicked");
			Btn("Quit", done.gameObject, "Quit", done, "OnQuitClicked");
			var debug = State<GarbenexDebugSceneSelectState>("DebugSceneSelect");
			Label("Title", debug.gameObject, "DEBUG MISSION PICKER");
			// Each button passes its scene name, so OnSceneClicked must be a public one-parameter
			// method; this makes 20 buttons, in DebugScenes order.
			foreach (var scene in DebugScenes) Btn(scene, debug.gameObject, scene, debug, "OnSceneClicked", scene);
			Btn("DebugBack", debug.gameObject, "Back", debug, "OnBackClicked");
		}

		static void MainMenu() {
			var menu = Page<GarbenexMainMenuState>("MainMenu");
			var go = menu.gameObject;
			// Reads Text/version.txt when the scene is built.
			Set(menu, "versionTextAsset", Asset("version", "version.txt"));
			Set(menu, "versionText", Label("Version", go));
			var backing = Img("Backing", go);
			// The backing and the logo each get their own CanvasGroup on their object.
			Add<CanvasGroup>(backing.gameObject);
			Set(menu, "backingImage", backing);
			var logo = Img("Logo", go);
			Add<CanvasGroup>(logo.gameObject);
			Label("Title", logo.gameObject, "GARBENEX");
			Set(menu, "logoImage", logo);
			var buttons = Group("Buttons", go);
			Set(menu, "buttonCanvas", buttons);
			// Each root is a group under the button canvas that holds one button, and the menu's
			// field points at the group rather than at the button.
			void Root(string field, string name, string label, string handler) {
				var root = Group(name + "Root", buttons.gameObject);
				Set(menu, field, root);
				Btn(name, root.gameObject, label, menu, handler);
			}
			Root("newGameRoot", "NewGame", "New Game", "OnNewGame");
			Root("resumeRoot", "Resume", "Resume", "OnResume");
			// Enter hides missionSelectRoot and the stagger leaves it out, so the debug picker sits beside it, shown with the button canvas.
			Set(menu, "missionSelectRoot", Group("MissionSelectRoot", buttons.gameObject));
			Btn("MissionPicker", buttons.gameObject, "Mission Picker", menu, "OnDebugMissionPicker");
			Root("optionsRoot", "Options", "Options", "OnOptions");
			Root("creditsRoot", "Credits", "Credits", "OnCredits");
			Root("exitRoot", "Exit", "Exit", "OnExit");
		}

		static void CharacterSelect() {
			var cs = State<GarbenexCharacterSelectState>("CharacterSelect");
			var go = cs.gameObject;
			Label("Title", go, "SELECT PILOT");
			Set(cs, "detailHeader", Label("DetailHeader", go));
			Set(cs, "detailsText", Label("Details", go));
			Set(cs, "topCharText", Label("Top", go));
			Set(cs, "activeCharText", Label("Active", go));
			Set(cs, "bottomCharText", Label("Bottom", go));
			Set(cs, "saturnImage", Img("Saturn", go));
			Set(cs, "plutoImage", Img("Pluto", go));
			Set(cs, "ltImage", Img("LunaTerra", go));
			Set(cs, "upArrow", Child<UIPolygon>("UpArrow", go));
			Set(cs, "downArrow", Child<UIPolygon>("DownArrow", go));
			// Make creates each nested metadata object and fills in its header and body.
			Make(cs, "ltMetadata", ("header", "LUNA-TERRA"), ("body", "Pilot from the inner colonies. Steady under fire, loyal to the Memorial Foundation."));
			Make(cs, "plutoMetadata", ("header", "PLUTO"), ("body", "Pilot from the far stations. Reckless and proud, raised by Cradle's Graces."));
			Make(cs, "saturnMetadata", ("header", "SATURN"), ("body", "Pilot from the ring yards. Precise and curious, trained by Celestial Mechanics."));
			// Halfway through the 0.5-second Change clip, at 0.25 seconds, an event calls
			// PopulateNext with 0.
			Anim(go, Clip("Change", 0.5f, (0.25f, "PopulateNext", 0)));
			Add<SelectOnEnable>(go);
			Btn("Up", go, "Next", cs, "NextChar");
			Btn("Down", go, "Previous", cs, "PrevChar");
			Btn("Start", go, "Start", cs, "OnStartClicked");
			Btn("Back", go, "Back", cs, "OnBackClicked");
		}

		static void BootSplash() {
			var splash = Page<GarbenexBootSplashState>("BootSplash");
			void Root(string field, string clip, string text) {
				// Each root starts inactive, and its Splash child carries a 2-second clip named
				// for that pilot's startup.
				var root = Obj(field, splash.gameObject, false);
				var anim = Obj("Splash", root);
				Anim(anim, Clip(clip, 2f));
				Label("Text", anim, text);
				Set(splash, field, root);
			}
			Root("ltRoot", "BootSplashStartupLT", "LUNA-TERRA FRAME: SYSTEMS ONLINE");
			Root("plutoRoot", "BootSplashStartupPluto", "PLUTO FRAME: SYSTEMS ONLINE");
			Root("saturnRoot", "BootSplashStartupSaturn", "SATURN FRAME: SYSTEMS ONLINE");
		}

		// A chat or boot line: the speaker tag and the line, as RollingText fills them.
		static GameObject LinePrefab(string name) {
			var p = Prefab(name);
			Label("Speaker", p);
			Label("Body", p);
			return p;
		}

		static void Boot() {
			var boot = Page<GarbenexBootState>("Boot");
			var go = boot.gameObject;
			// The RollingText is taken from the boot state's own object, and Set then fills its
			// content, prefab and pacing.
			var text = boot.GetComponent<RollingText>();
			Set(text, "contentTransform", Obj("Lines", go).transform);
			Set(text, "defaultTextPrefab", LinePrefab("BootLine"));
			Set(text, "secondsPerLine", 1f);
			Btn("Continue", go, "Continue", boot, "OnContinueClicked");
			var border = Group("Border", go);
			// The border group gets a 0.5-second FlickerIn clip.
			Anim(border.gameObject, Clip("FlickerIn", 0.5f));
			Set(boot, "borderGroup", border);
			Set(boot, "flowchartRoot", Obj("Flowcharts", go).transform);
			var assets = new List<TextAsset>();
			// Each pilot gets one boot script, three arc assets and three ending assets, so 7 per
			// pilot and 21 in all. LTARC2 to LTARC4 all read Boot/LTARC.ink, and LTCG, PLUTOCG and
			// SATURNCG all read Boot/CG.ink.
			foreach (var (prefix, boots) in new[] { ("LT", "LTboot"), ("PLUTO", "Pboot"), ("SATURN", "Sboot") }) {
				assets.Add(Asset(boots, $"Boot/{boots}.ink"));
				for (int arc = 2; arc <= 4; arc++) assets.Add(Asset($"{prefix}ARC{arc}", $"Boot/{prefix}ARC.ink"));
				foreach (var ending in new[] { "CG", "CM", "MF" }) assets.Add(Asset(prefix + ending, $"Boot/{ending}.ink"));
			}
			Set(boot, "knownTextAssets", assets.ToArray());
		}

		static void Chat() {
			var chat = Page<GarbenexChatState>("Chat", true, true);
			var go = chat.gameObject;
			Label("Title", go, "COMMS");
			// The scroll content becomes the RollingText's content transform, so chat lines are
			// added inside the scroll view.
			var scroll = Scroll(go, out var content);
			Set(chat, "scrollRect", scroll);
			var text = chat.GetComponent<RollingText>();
			Set(text, "contentTransform", content.transform);
			// Pilot lines and crew lines use two separate prefabs, each with Speaker and Body
			// labels.
			Set(chat, "pcPrefab", LinePrefab("PilotLine"));
			Set(chat, "nonPcPrefab", LinePrefab("CrewLine"));
			var closed = Prefab("ChannelClosed");
			// The channel-closed prefab holds one unlabelled button.
			Btn("ChannelClosed", closed, "");
			Set(chat, "channelClosedPrefab", closed);
			foreach (var (field, character) in new[] { ("lunaTerraChats", "LunaTerra"), ("plutoChats", "Pluto"), ("saturnChats", "Saturn") }) {
				// Eight days, 0 to 7, all read from the same file; for example, Pluto's day3Twine
				// is Pluto_chat_day3 read from Chat/Pluto.txt.
				var days = Enumerable.Range(0, 8).Select(d => ($"day{d}Twine", (object)Asset($"{character}_chat_day{d}", $"Chat/{character}.txt")));
				// The character value is parsed from the same string, so it must exactly match a
				// GarbenexCharacter name or Enum.Parse throws.
				Make(chat, field, days.Prepend(("character", (object)Enum.Parse<GarbenexCharacter>(character))).ToArray());
			}
			var keyboard = Obj("Keyboard", go);
			Set(chat, "keyboardRoot", keyboard);
			Set(chat, "keyboardBackingFlickerImage", Img("BackingFlicker", keyboard));
			Set(chat, "keyboardIconFlickerImage", Img("IconFlicker", keyboard));
			Set(chat, "keyboardFlickerBorder", Child<UILineRenderer>("FlickerBorder", keyboard));
			Btn("ContentBacking", keyboard, "Next", chat, "ContentBackingClicked");
			var ellipsis = Group("Ellipsis", go);
			// The ellipsis group starts invisible.
			ellipsis.alpha = 0f;
			Label("Dots", ellipsis.gameObject, "...");
			Set(chat, "ellipsisGroup", ellipsis);
			Set(chat, "sidebarDescriptionTextAsset", Asset("chat_descriptions", "Chat/descriptions.ink"));
			var left = Group("LeftBox", go);
			Set(chat, "leftBoxGroup", left);
			Set(chat, "leftTitleText", Label("Title", left.gameObject));
			Set(chat, "leftNameText", Label("Name", left.gameObject));
			Set(chat, "leftDescriptionText", Label("Description", left.gameObject));
			var right = Obj("RightBox", go);
			// The right box has a fixed "YOU" name label, and only its description is wired.
			Label("Name", right, "YOU");
			Set(chat, "rightDescriptionText", Label("Description", right));
		}

		static void SaveLoad() {
			var sl = Page<GarbenexSaveLoadState>("SaveLoad");
			var go = sl.gameObject;
			Set(sl, "titleText", Label("Title", go));
			Set(sl, "messageText", Label("Message", go));
			// The three slot buttons Slot1 to Slot3 pass 0 to 2 to OnSlotClicked and start with
			// empty labels.
			Set(sl, "slotButtons", Enumerable.Range(0, 3).Select(i => Btn("Slot" + (i + 1), go, "", sl, "OnSlotClicked", i)).ToArray());
			Set(sl, "autosaveButton", Btn("Autosave", go, "", sl, "OnAutosaveClicked"));
			Btn("SaveLoadBack", go, "Back", sl, "OnBackClicked");
		}

		static void Preface() {
			var preface = State<GarbenexPrefaceDisplayState>("Preface");
			// Fills arc1Asset to arc4Asset from Preface/arc1.ink to Preface/arc4.ink.
			for (int i = 1; i <= 4; i++) Set(preface, $"arc{i}Asset", Asset($"arc{i}", $"Preface/arc{i}.ink"));
			var pane = Group("Pane", preface.gameObject);
			Set(preface, "contentPane", pane);
			Set(preface, "contentText", Label("Content", pane.gameObject));
		}

		static void MissionSelect() {
			var ms = Page<GarbenexMissionSelectState>("MissionSelect", true, true);
			Label("Title", ms.gameObject, "MISSION SELECT");
			// Each block is a root holding a header button whose own Text becomes headerText. It
			// also holds a detail label, a map image, and a confirmation group with Launch and Not
			// yet buttons that are given no handlers here.
			GarbenexMissionSelectState.MissionBlock Block(string name, int index) {
				var root = Obj(name, ms.gameObject);
				var button = Btn(name, root, "");
				var confirm = Obj(name + "Confirm", root);
				Add<CanvasGroup>(confirm);
				return new GarbenexMissionSelectState.MissionBlock {
					root = root,
					button = button,
					headerText = button.GetComponentInChildren<Text>(),
					detailText = Label("Detail", root),
					mapImage = Img("Map", root),
					confirmationBlock = new GarbenexMissionSelectState.ConfirmationBlock {
						root = (RectTransform)confirm.transform,
						nameText = Label("Name", confirm),
						launchButton = Btn("Launch", confirm, "Launch"),
						delayButton = Btn("Delay", confirm, "Not yet"),
					},
				};
			}
			var lowerLeft = Block("LowerLeft", 0);
			// The header buttons pass their block index to OnLaunchClicked: 0 for lower left and 1
			// for upper right.
			Wire(lowerLeft.button, ms, "OnLaunchClicked", 0);
			Set(ms, "lowerLeftMissionBlock", lowerLeft);
			var upperRight = Block("UpperRight", 1);
			Wire(upperRight.button, ms, "OnLaunchClicked", 1);
			Set(ms, "upperRightMissionBlock", upperRight);
			// One entry per row of Missions, 12 in all, each with a blank sprite named after its
			// scene.
			Set(ms, "allMissionDescriptions", Missions.Select(m => New<GarbenexMissionSelectState.MissionContents>(
				("sceneName", m.scene), ("episodeTitle", m.title), ("location", m.location),
				("missionDescription", m.description), ("missionSprite", Blank(m.scene)))).ToArray());
		}

		static void Alignment() {
			var al = Page<GarbenexAlignmentState>("Alignment", true, true);
			var go = al.gameObject;
			Label("Title", go, "FACTION ALIGNMENT");
			// Builds the q1Image to q3Image fields from the images Q1 to Q3.
			for (int i = 1; i <= 3; i++) Set(al, $"q{i}Image", Img($"Q{i}", go));
			foreach (var (key, name) in new[] { ("cg", "Cradle's Graces"), ("cm", "Celestial Mechanics"), ("mf", "Memorial Foundation") }) {
				// Six band sprites per faction, named by key and band floor; for Celestial
				// Mechanics they are cm0, cm1, cm20, cm40, cm60 and cm80.
				Make(al, key + "Images", ("zero", Blank(key + "0")), ("oneToNineteen", Blank(key + "1")), ("twentyToThirtyNine", Blank(key + "20")),
					("fourtyToFiftyNine", Blank(key + "40")), ("sixtyToSeventyNine", Blank(key + "60")), ("eightyToOneHundred", Blank(key + "80")));
				// Each faction's row is named by its upper-cased key, for example CM.
				var row = Obj(key.ToUpper(), go);
				Label("Name", row, name);
				Set(al, key + "PercentText", Label("Percent", row));
			}
		}

		static void Mail() {
			var mail = Page<GarbenexMailState>("Mail", true, true);
			var go = mail.gameObject;
			Label("Title", go, "MAIL");
			// One council asset is shared as the day-3 mail for all three pilots.
			var council = Asset("council_mail", "Mail/council.ink");
			foreach (var (field, character, file) in new[] { ("lunaTerraMail", GarbenexCharacter.LunaTerra, "LunaTerra"),
				("PlutoMail", GarbenexCharacter.Pluto, "Pluto"), ("saturnMail", GarbenexCharacter.Saturn, "Saturn") }) {
				// Each pilot's day-0 mail is read from Mail/<pilot>.ink, with the enum value given
				// directly rather than parsed.
				Make(mail, field, ("character", character), ("day0ink", Asset(file + "_mail_day0", $"Mail/{file}.ink")), ("day3ink", council));
			}
			Set(mail, "buttomSaturnScuzz", Img("SaturnScuzz", go));
			Set(mail, "scrollRect", Scroll(go, out var content));
			// A Top object is the first child of the scroll content, ahead of any mail item.
			Obj("Top", content);
			Set(mail, "contentRegion", content.transform);
			var item = Prefab("MailItem");
			// The mail item prefab carries its own behaviour, wired to the subject and body
			// labels.
			var behaviour = Add<MailItemBehaviour>(item);
			Set(behaviour, "subjectLine", Label("Subject", item));
			Set(behaviour, "contentLines", Label("Body", item));
			Set(mail, "mailContentPrefab", item);
			Set(mail, "mailSeparatorPrefab", Prefab("MailSeparator"));
		}

		static void Log() {
			var log = Page<GarbenexLogRollState>("Log", true, true);
			var go = log.gameObject;
			Label("Title", go, "LOG");
			Set(log, "scrollRect", Scroll(go, out var content));
			// Log entries are appended into the scroll view's content object.
			Set(log, "appendToHere", content);
			Set(log, "darkenRoot", Obj("Darken", go));
			Set(log, "backButtonRoot", Btn("LogBack", go, "Back", log, "OnBackClicked").gameObject);
			Set(log, "logCategorySeperatorPrefab", Prefab("LogSeparator"));
			var group = Prefab("LogGroup");
			// Each log group prefab carries an AccordionElement next to its header and content
			// labels.
			Add<AccordionElement>(group);
			var lg = Add<GarbenexLogGroup>(group);
			Set(lg, "headerText", Label("Header", group));
			Set(lg, "contentText", Label("Content", group));
			Set(log, "logCategoryContentGroupPrefab", group);
			// The state hides its object in Awake, before the id beside it wakes and registers, so the log's id sits on an object that stays active.
			var logId = Add<PFUniqueId>(Obj("LogSaveId", machineRoot));
			Set(logId, "guid", "5c1e0a51-0000-4000-8000-00000000109a");
			Set(logId, "serializeThese", new Component[] { log });
		}

		static void Options() {
			// Options is built as a plain state, not a page, so it gets neither the backgrounds
			// nor a content group; it makes its own background image instead.
			var opt = State<GarbenexOptionsState>("Options");
			var go = opt.gameObject;
			Set(opt, "backgroundImage", Img("Background", go));
			Set(opt, "darkenRoot", Obj("Darken", go));
			Set(opt, "labelRoot", Label("OptionsLabel", go, "OPTIONS").gameObject);
			GarbenexSlider Slider(string name) {
				var row = Obj(name + "Row", go);
				Label("Label", row, name);
				var s = Child<GarbenexSlider>(name, row);
				// Both sliders run from 0 to 1.
				s.minValue = 0f;
				s.maxValue = 1f;
				return s;
			}
			Set(opt, "sfxSlider", Slider("SFX"));
			Set(opt, "musicSlider", Slider("Music"));
			// The mixer is created in code, and both of its volume parameters start at 0.
			var mixer = new AudioMixer();
			mixer.SetFloat("SFXVolume", 0f);
			mixer.SetFloat("MusicVolume", 0f);
			Set(opt, "mixer", mixer);
			Set(opt, "saveButton", Btn("Save", go, "Save", opt, "OnSaveGame"));
			// The Load button calls OnLoadGame but is not stored in any of the state's fields.
			Btn("Load", go, "Load", opt, "OnLoadGame");
			Set(opt, "mainMenuButton", Btn("MainMenu", go, "Main Menu", opt, "OnReturnToMainMenu"));
			Set(opt, "backButton", Btn("OptionsBack", go, "Back", opt, "OnBack"));
			var confirm = Obj("ConfirmMainMenu", go);
			Label("Question", confirm, "Return to the main menu? Unsaved progress is lost.");
			Btn("ConfirmYes", confirm, "Yes", opt, "OnReturnToMainConfirm");
			Btn("ConfirmNo", confirm, "No", opt, "OnReturnToMainCancel");
			// The field takes the confirmation object's transform rather than the object itself.
			Set(opt, "mainMenuConfirmRoot", confirm.transform);
			// Options gets the same six sidebar buttons as the pages built with sidebar set to
			// true.
			Sidebar(go);
		}

		static void Credits() {
			var credits = Page<GarbenexCreditsState>("Credits");
			Set(credits, "logoImage", Img("Logo", credits.gameObject));
			// Reads back the group that Page created and makes it 1200 tall, 120 more than the
			// canvas.
			var content = Get<CanvasGroup>(credits, "contentGroup");
			((RectTransform)content.transform).sizeDelta = new Vector2(1920, 1200);
			foreach (var line in new[] { "GARBENEX", "A ZALNOFEN production", "Story, code and art by the studio", "Thank you for playing" }) {
				Label("Line", content.gameObject, line);
			}
		}

		// The say dialog sits on the game screen, so it shows only while a mission plays.
		static void BuildDialogs(GameObject canvas) {
			// The dialog is built under the Game state's object, which is passed in as canvas.
			var say = Obj("SayDialog", canvas);
			Add<CanvasGroup>(say);
			var sd = Add<GarbenexSayDialog>(say);
			Set(sd, "backingImage", Img("Backing", say));
			Set(sd, "characterImage", Img("CharacterImage", say));
			Set(sd, "nameText", Label("NameText", say));
			Set(sd, "storyText", Label("StoryText", say));
			// The Next button is created without a handler here.
			Set(sd, "continueButton", Btn("Next", say, "Next"));
		}

		// The menu dialog belongs to each mission scene (it reads its own scene's name), so leaving a mission takes
		// its pending options with it.
		static void BuildMenuDialog(GameObject canvas) {
			var menu = Obj("MenuDialog", canvas);
			var md = Add<GarbenexMenuDialog>(menu);
			// Four option buttons, enough for a table mission's three faction choices plus the
			// option to return to the hangar.
			for (int i = 1; i <= 4; i++) {
				var b = Btn("Option" + i, menu, "");
				Add<CanvasGroup>(b.gameObject);
				var d = Add<ChoiceButtonDescription>(b.gameObject);
				// Btn's "Text" label is the first Text under the button, and it is taken before
				// Subtitle is added.
				d.titleText = b.GetComponentInChildren<Text>();
				d.subTitleText = Label("Subtitle", b.gameObject);
				d.factionImage = Img("Faction", b.gameObject);
				d.fallbackImage = Img("Fallback", b.gameObject);
			}
			// A line-renderer border, three blank faction sprites and a result group with its own
			// faded texts complete the dialog.
			Set(md, "border", Child<UILineRenderer>("Border", menu));
			Set(md, "celMechSprite", Blank("celmech"));
			Set(md, "cradGraceSprite", Blank("cradgrace"));
			Set(md, "memFoundSprite", Blank("memfound"));
			var result = Group("Result", menu);
			Set(md, "resultRoot", result);
			var faction = Label("ResultFaction", result.gameObject);
			Add<CanvasGroup>(faction.gameObject);
			Set(md, "resultFactionText", faction);
			var tagline = Label("ResultTagline", result.gameObject);
			Add<CanvasGroup>(tagline.gameObject);
			Set(md, "resultFactionTagline", tagline);
			// Unlike a mission's own id, this one is saved and lists the menu dialog as the
			// component to serialize.
			Id(md, "5c1e0a51-0000-4000-8000-00000000103d");
		}

		static void BuildSystems() {
			Add<GarbenexSaveDepot>(Obj("SaveDepot"));
			// The Lua store gets a fixed id and is saved.
			Id(Add<GarbenexLuaStore>(Obj("LuaStore")), "5c1e0a51-0000-4000-8000-0000000010a1");
			Add<AccessibilityDepot>(Obj("AccessibilityDepot"));
			var camera = Obj("UICamera");
			Add<Camera>(camera);
			var ui = Add<UICameraBehaviour>(camera);
			// The screenshot target is 480 by 270 with a 24-bit depth buffer.
			ui.screenshotTexture = new RenderTexture(480, 270, 24);
			var events = Obj("EventSystem");
			Add<EventSystem>(events);
			// Input reaches the EventSystem through InControl's input module.
			Add<InControlInputModule>(events);
			Add<InControlInputBridge>(Obj("InputBridge"));
			var audio = Obj("Audio");
			// The BGM channel gets two clips, the default one and the credits loop, while the
			// drone channel gets only its default.
			var bgm = Channel(audio, "BGM", GarbenexPreMissionState.DEFAULT_BGM_NAME, "Credits - 1. Loop");
			var drone = Channel(audio, "Drone", GarbenexPreMissionState.DEFAULT_DRONE_NAME);
			var credits = parts.OfType<GarbenexCreditsState>().First();
			// Both conductors are handed to the credits state, which BuildStates has already added
			// to parts.
			Set(credits, "bgmConductor", bgm);
			Set(credits, "droneConductor", drone);
			var sfx = Add<UIAudioController>(Obj("UIAudio", audio));
			// Forty quarter-second clips named ui0 to ui39.
			Set(sfx, "clips", Enumerable.Range(0, 40).Select(i => Sound("ui" + i, 0.25f)).ToArray());
		}

		static Conductor Channel(GameObject parent, string name, params string[] clips) {
			var go = Obj(name, parent);
			var c = Add<Conductor>(go);
			var ports = new List<AudioSourceProxyPort>();
			// Each conductor gets two ports, and each port has its own AudioSource.
			for (int i = 0; i < 2; i++) {
				var port = Obj($"{name}Port{i}", go);
				var proxy = Add<AudioSourceProxyPort>(port);
				Set(proxy, "audioSource", Add<AudioSource>(port));
				ports.Add(proxy);
			}
			Set(c, "ports", ports.ToArray());
			// Each clip lasts 30 seconds, which is 1,323,000 sample frames at 44100 Hz.
			Set(c, "clips", clips.Select(n => Sound(n, 30f)).ToArray());
			return c;
		}
	}
}
