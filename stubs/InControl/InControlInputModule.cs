// Stand-in for InControl's InControlInputModule (the InControl library is not available here).
using UnityEngine;
using UnityEngine.EventSystems;

namespace InControl;

// Submit is Return or Space, Move the arrow keys. Each frame an arrow pressed sends OnMove to the
// selected object; otherwise a submit press sends OnSubmit (a Button is clicked).
public class InControlInputModule : BaseInputModule {
	public PlayerAction SubmitAction { get; } = new PlayerAction(KeyCode.Return, KeyCode.Space);

	public PlayerTwoAxisAction MoveAction { get; } = new PlayerTwoAxisAction(new PlayerAction(KeyCode.LeftArrow),
		new PlayerAction(KeyCode.RightArrow), new PlayerAction(KeyCode.DownArrow), new PlayerAction(KeyCode.UpArrow));

	public InputDevice Device { get; } = new InputDevice();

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
