/*
 * Groups all player controls into one InControl action set. The constructor registers each named
 * button action, then combines four directional actions into each of the Move and Look two-axis
 * controls. It creates the actions but gives none of them a binding, so no action responds to a
 * key or device until bindings are added.
 */
using InControl;

public class PlayerActions : PlayerActionSet
{
	public PlayerActions()
	{
		// Each action is registered under the string passed here, which becomes its name within
		// the set.
		this.InteractionA = base.CreatePlayerAction("InteractionA");
		this.PressB = base.CreatePlayerAction("PressB");
		this.PressA = base.CreatePlayerAction("PressA");
		this.InteractionB = base.CreatePlayerAction("InteractionB");
		this.ToggleCursor = base.CreatePlayerAction("ToggleCursor");
		this.EndCutscene = base.CreatePlayerAction("EndCutscene");
		this.Jump = base.CreatePlayerAction("Jump");
		this.Run = base.CreatePlayerAction("Run");
		this.ToggleFPS = base.CreatePlayerAction("ToggleFPS");
		this.Left = base.CreatePlayerAction("Left");
		this.Right = base.CreatePlayerAction("Right");
		this.Up = base.CreatePlayerAction("Up");
		this.Down = base.CreatePlayerAction("Down");
		// The arguments run negative X, positive X, negative Y, positive Y. Left and Down
		// therefore give negative values and Right and Up positive ones. All four actions must
		// already exist when this runs, which is why they are created just above.
		this.Move = base.CreateTwoAxisPlayerAction(this.Left, this.Right, this.Down, this.Up);
		this.LookLeft = base.CreatePlayerAction("LookLeft");
		this.LookRight = base.CreatePlayerAction("LookRight");
		this.LookUp = base.CreatePlayerAction("LookUp");
		this.LookDown = base.CreatePlayerAction("LookDown");
		// Same axis order as Move: LookLeft and LookDown are the negative sides, so holding only
		// LookUp makes Look read straight up.
		this.Look = base.CreateTwoAxisPlayerAction(this.LookLeft, this.LookRight, this.LookDown, this.LookUp);
		this.FlashHotspots = base.CreatePlayerAction("FlashHotspots");
		this.Menu = base.CreatePlayerAction("Menu");
		this.LeftStickButton = base.CreatePlayerAction("LeftStickButton");
		this.RightStickButton = base.CreatePlayerAction("RightStickButton");
		this.MenuKey = base.CreatePlayerAction("MenuKey");
		this.StartKey = base.CreatePlayerAction("StartKey");
		this.LeftBumper = base.CreatePlayerAction("LeftBumper");
		this.RightBumper = base.CreatePlayerAction("RightBumper");
		this.Gas = base.CreatePlayerAction("Gas");
		this.Brake = base.CreatePlayerAction("Brake");
	}

	public PlayerAction InteractionA;

	public PlayerAction InteractionB;

	public PlayerAction PressB;

	public PlayerAction PressA;

	public PlayerAction ToggleCursor;

	public PlayerAction EndCutscene;

	public PlayerAction Jump;

	public PlayerAction Run;

	public PlayerAction Left;

	public PlayerAction Right;

	public PlayerAction Up;

	public PlayerAction Down;

	public PlayerTwoAxisAction Move;

	public PlayerAction ToggleFPS;

	public PlayerAction LookLeft;

	public PlayerAction LookRight;

	public PlayerAction LookUp;

	public PlayerAction LookDown;

	public PlayerTwoAxisAction Look;

	public PlayerAction LeftBumper;

	public PlayerAction RightBumper;

	public PlayerAction LeftStickButton;

	public PlayerAction RightStickButton;

	public PlayerAction MenuKey;

	public PlayerAction StartKey;

	public PlayerAction FlashHotspots;

	public PlayerAction Menu;

	public PlayerAction Gas;

	public PlayerAction Brake;
}
