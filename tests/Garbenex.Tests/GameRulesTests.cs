/*
 * Checks the rules held in GarbenexLuaStore and the screens and log that read them: faction
 * scoring, boot text, mission selection, the ink parser and the log roll. Start boots to the main
 * menu through Harness.StartGame and bootstraps the store. Only then does it set character and
 * calendar day, so those values land on a store that has already been bootstrapped.
 */
using System.Linq;
using Xunit;

namespace Garbenex.Tests {
	public class GameRulesTests {
		static GarbenexStateMachine Start(GarbenexCharacter character, int day) {
			var sm = Harness.StartGame();
			var store = GarbenexLuaStore.Instance;
			store.BootstrapIfNeeded();
			store.Character = character;
			store.CalendarDay = day;
			return sm;
		}

		[Fact]
		public void FactionPicksAreWeightedByCharacterAndTheWinnerNeedsAStrictLead() {
			Harness.StartGame();
			var store = GarbenexLuaStore.Instance;
			// Before BootstrapIfNeeded, the store reports -1 for CelMech.
			Assert.Equal(-1, store.CelMech);
			store.BootstrapIfNeeded();
			store.Character = GarbenexCharacter.Pluto;
			store.SelectedCG();
			store.SelectedCM();
			store.SelectedMF();
			// One pick of each faction as Pluto gives CradGrace 1, CelMech 2 and MemFound 2.
			Assert.Equal(new[] { 1, 2, 2 }, new[] { store.CradGrace, store.CelMech, store.MemFound });
			Assert.Equal(0.25f, store.GetFactionScoreRatio(GarbenexFaction.CelestialMechanics));
			Assert.False(store.FactionTie || store.CelMechWon || store.CradGraceWon);
			Assert.True(store.MemFoundWon);

			store.SelectedCM();
			Assert.True(store.CelMechWon && !store.MemFoundWon);
			store.SelectedMF();
			Assert.True(!store.FactionTie && store.MemFoundWon);
			// Setting CradGrace to 4 produces a tie, with MemorialFoundation's raw score also at
			// 4.
			store.CradGrace = 4;
			Assert.True(store.FactionTie && !store.CradGraceWon);
			Assert.Equal(4, store.GetFactionScoreRaw(GarbenexFaction.MemorialFoundation));
			// Under a different Character string, one MF pick moves MemFound from 4 to 5.
			store.SetString("Character", "LT");
			store.SelectedMF();
			Assert.Equal(5, store.MemFound);
		}

		[Fact]
		public void WithNoPilotTheBootTextHasNoName() {
			// With no character chosen, the boot state's next asset name is empty.
			var sm = Start(GarbenexCharacter.NONE, 2);
			Assert.Equal("", sm.BootState.PickNextAssetName());
		}

		[Theory]
		[InlineData(GarbenexCharacter.LunaTerra, 0, "SALVAGE RUN", "Ice haul", null)]
		[InlineData(GarbenexCharacter.Pluto, 3, "LOST SIGNAL", "Convoy", null)]
		[InlineData(GarbenexCharacter.Saturn, 7, "FIRST LIGHT", "Landfall", "SP4")]
		public void MissionSelectOffersTheCharactersTwoMissionsOfTheDay(GarbenexCharacter character, int day, string first, string second, string played) {
			// Each row gives a character and calendar day, two mission titles expected on screen,
			// and optionally a mission marked as played. Only a played mission should bring up
			// "[MISSION COMPLETE]".
			var sm = Start(character, day);
			if (played != null) {
				GarbenexLuaStore.Instance.SetPlayedMission(played);
			}
			sm.TransitionToState(sm.MissionSelectState);
			Harness.Settle();
			var texts = Garbenex.Player.Screen.VisibleTexts();
			Assert.Contains(first, texts);
			Assert.Contains(second, texts);
			Assert.Equal(played != null, texts.Contains("[MISSION COMPLETE]"));
		}

		[Fact]
		public void TinyInkParserSplitsPassagesByNameAndInOrder() {
			// By name, only passages a and c are expected: b has just a blank line, and d comes
			// back only when the call also passes 20 and false. A count of 0 gives an empty
			// result, and whitespace-only input gives null.
			const string ink = "intro line\n== a ==\nfirst\n-> b\n== b\n\n-> c\n== c\nthird\n-> Cockpit\n== d\nafter\n-> END\n";
			var byName = TinyInkParser.GetChunkedContentByName(ink);
			Assert.Equal(new[] { "a", "c" }, byName.Keys.OrderBy(k => k));
			Assert.Equal("first", byName["a"]);
			Assert.Equal("after", TinyInkParser.GetChunkedContentByName(ink, 20, false)["d"]);
			Assert.Empty(TinyInkParser.GetChunkedContentByName(ink, 0));
			Assert.Null(TinyInkParser.GetChunkedContentByName("  \n "));

			// The list form returns bodies in order, including b's lone newline.
			Assert.Equal(new[] { "\n", "third\n" }, TinyInkParser.GetChunkedContent(ink));
			Assert.Equal(new[] { "\n", "third\n", "after\n" }, TinyInkParser.GetChunkedContent(ink, 20, false));
		}

		[Fact]
		public void TheLogGroupsLinesReplacesTheLastAndThawsWhatItFroze() {
			var sm = Start(GarbenexCharacter.Saturn, 2);
			var log = sm.LogRollState;
			log.Clear();
			// A line appended before any category title is dropped.
			log.AppendToLog("", "dropped before any title");
			log.SetLogCategoryTitle("Boot");
			log.AppendToLog("Saturn", " <i>Hello</i> ");
			log.AppendToLog("", "Second");
			log.ReplaceLastLine("", "Second, again");
			log.SetLogCategoryTitle("Boot");
			log.SetLogCategoryTitle("Mission", false);
			log.AppendToLog("", "Go");
			string[] frozen = log.Freeze();
			// Calendar day 2 shows as DAY 3, and the default title call uppercases the title and
			// prefixes the day. The false overload keeps "Mission" as given. The speaker becomes
			// <b>SATURN</b>, the line is trimmed with its italics removed, entries are separated
			// by a blank line, and repeating "Boot" does not open a second group.
			Assert.Equal(new[] { "DAY 3 | BOOT\n<b>SATURN</b>\nHello\n\nSecond, again", "Mission\nGo" }, frozen);

			// After Thaw, appending the same "Go" that already ends the group leaves the frozen
			// text unchanged. "Next" is appended after a blank line.
			log.Thaw(frozen);
			log.AppendToLog("", "Go");
			Assert.Equal(frozen, log.Freeze());
			log.AppendToLog("", "Next");
			Assert.Equal("Mission\nGo\n\nNext", log.Freeze()[1]);
		}
	}
}
