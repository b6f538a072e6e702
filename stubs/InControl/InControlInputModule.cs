// Stand-in for InControl's InControlInputModule (the InControl library is not available here).
using UnityEngine;
using UnityEngine.EventSystems;

namespace InControl;

// Submit is Return or Space, Move the arrow keys. Each frame an arrow pressed sends OnMove to the
// selected object; otherwise a submit press sends OnSubmit (a Button is clicked).
public class InControlInputModule : BaseInputModule {
	sealed class DefaultActions : PlayerActionSet {
		public readonly PlayerAction Submit, Left, Right, Down, Up;
		public readonly PlayerTwoAxisAction Move;

		public DefaultActions() {
			Submit = CreatePlayerAction("Submit");
			Submit.AddDefaultBinding(KeyCode.Return, KeyCode.Space);
			Left = CreatePlayerAction("Left");
			Left.AddDefaultBinding(KeyCode.LeftArrow);
			Right = CreatePlayerAction("Right");
			Right.AddDefaultBinding(KeyCode.RightArrow);
			Down = CreatePlayerAction("Down");
			Down.AddDefaultBinding(KeyCode.DownArrow);
			Up = CreatePlayerAction("Up");
			Up.AddDefaultBinding(KeyCode.UpArrow);
			Move = CreateTwoAxisPlayerAction(Left, Right, Down, Up);
		}
	}

	DefaultActions defaults;
	PlayerAction submitAction;
	PlayerTwoAxisAction moveAction;
	InputDevice device;

	DefaultActions Defaults => defaults ??= new DefaultActions();

	public PlayerAction SubmitAction {
		get { return submitAction ?? Defaults.Submit; }
		set { submitAction = value; }
	}

	public PlayerTwoAxisAction MoveAction {
		get { return moveAction ?? Defaults.Move; }
		set { moveAction = value; }
	}

	public InputDevice Device => device ??= new InputDevice();

	public override void Process() {
		var es = EventSystem.current;
		if (es == null) return;
		var move = MoveAction;
		var dir = move.up.WasPressed ? MoveDirection.Up
			: move.down.WasPressed ? MoveDirection.Down
			: move.left.WasPressed ? MoveDirection.Left
			: move.right.WasPressed ? MoveDirection.Right : MoveDirection.None;
		if (dir != MoveDirection.None) {
			var data = new AxisEventData(es) { moveDir = dir, moveVector = new Vector2(move.X, move.Y) };
			if (Send<IMoveHandler>(es.currentSelectedGameObject, h => h.OnMove(data))) return;
		}
		if (SubmitAction.WasPressed) {
			var data = new BaseEventData(es);
			Send<ISubmitHandler>(es.currentSelectedGameObject, h => h.OnSubmit(data));
		}
	}
}
