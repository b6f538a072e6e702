// Stand-in for InControl's PlayerTwoAxisAction (the InControl library is not available here).
namespace InControl;

// Two axes made of four button actions: X = right - left, Y = up - down.
public class PlayerTwoAxisAction {
	internal readonly PlayerAction left, right, down, up;

	internal PlayerTwoAxisAction(PlayerAction negativeX, PlayerAction positiveX, PlayerAction negativeY, PlayerAction positiveY) {
		left = negativeX;
		right = positiveX;
		down = negativeY;
		up = positiveY;
	}

	public float X => right.Value - left.Value;
	public float Y => up.Value - down.Value;
	public bool HasChanged => X != right.LastValue - left.LastValue || Y != up.LastValue - down.LastValue;
}
