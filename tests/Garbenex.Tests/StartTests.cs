using Xunit;
using ZalnoFen.StateMachine.VN;

namespace Garbenex.Tests {
	public class StartTests {
		[Fact]
		public void TheGameStartsAtTheTitleCardAndNewGameLeadsToCharacterSelect() {
			Harness.Fresh();
			Garbenex.Player.Scenes.Start();
			Harness.RunUntil(() => GarbenexStateMachine.Instance && GarbenexStateMachine.Instance.State is TitleCardState);
			var machine = GarbenexStateMachine.Instance;
			Harness.RunUntil(() => machine.State == (object)machine.MainMenuState);
			Harness.Settle();
			Harness.Click("NewGame");
			Assert.IsType<GarbenexCharacterSelectState>(machine.State);
		}
	}
}
