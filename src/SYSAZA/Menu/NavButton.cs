namespace SYSAZA.Menu
{
	public enum NavButton
	{
		Confirm,
		Cancel
	}

	public enum NavDirection
	{
		Up,
		Down,
		Left,
		Right
	}

	// Other names under which the buttons read the confirm button.
	public static class MenuNavEnums
	{
		public static class NavButton
		{
			public const SYSAZA.Menu.NavButton SUBMIT = SYSAZA.Menu.NavButton.Confirm;
		}
	}

	public static class NavButtonType
	{
		public const NavButton CONFIRM = NavButton.Confirm;
	}
}
