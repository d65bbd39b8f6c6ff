// Stand-in for InControl's Key and InputControlType enums (the members the game binds, plus the pad's face buttons).
namespace InControl
{
	public enum Key
	{
		None, A, D, E, F, Q, S, W, LeftShift, UpArrow, DownArrow, LeftArrow, RightArrow, Return, Space, Escape
	}

	public enum InputControlType
	{
		None,
		LeftStickUp, LeftStickDown, LeftStickLeft, LeftStickRight,
		RightStickUp, RightStickDown, RightStickLeft, RightStickRight,
		DPadUp, DPadDown, DPadLeft, DPadRight,
		Action1, Action2, Action3, Action4,
		Command
	}
}
