// Stand-in for InControl's PlayerActionSet (the InControl library is not available here).
using System.Collections.Generic;

namespace InControl;

public abstract class PlayerActionSet {
	readonly List<PlayerAction> actions = new List<PlayerAction>();

	public IList<PlayerAction> Actions => actions.AsReadOnly();

	protected PlayerAction CreatePlayerAction(string name) {
		var a = new PlayerAction(name, this);
		actions.Add(a);
		return a;
	}

	protected PlayerTwoAxisAction CreateTwoAxisPlayerAction(PlayerAction negativeXAction, PlayerAction positiveXAction, PlayerAction negativeYAction, PlayerAction positiveYAction) {
		return new PlayerTwoAxisAction(negativeXAction, positiveXAction, negativeYAction, positiveYAction);
	}
}
