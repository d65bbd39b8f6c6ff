/*
 * Defines the menu input set: seven named button actions, plus X and Y axes built from them with
 * Left and Up as the negative sides.
 */
using InControl;

public class MenuActions : PlayerActionSet {
	public PlayerAction Up;
	public PlayerAction Down;
	public PlayerAction Left;
	public PlayerAction Right;
	public PlayerAction Pause;
	public PlayerAction Confirm;
	public PlayerAction Cancel;
	public PlayerOneAxisAction X;
	public PlayerOneAxisAction Y;
	
	public MenuActions() {
		Up = CreatePlayerAction("Up");
		Down = CreatePlayerAction("Down");
		Left = CreatePlayerAction("Left");
		Right = CreatePlayerAction("Right");
		Pause = CreatePlayerAction("Pause");
		Confirm = CreatePlayerAction("Confirm");
		Cancel = CreatePlayerAction("Cancel");
		X = CreateOneAxisPlayerAction(Left, Right);
		// Up is the negative side, so holding Down gives a positive Y.
		Y = CreateOneAxisPlayerAction(Up, Down);
	}
}
