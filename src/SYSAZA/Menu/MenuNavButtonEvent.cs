/*
 * Raised by MenuNavigation with the pressed NavButton, which is Confirm or Cancel.
 */
using UnityEngine;

namespace SYSAZA.Menu
{
	public class MenuNavButtonEvent : GameEvent
	{
		public MenuNavButtonEvent (NavButton b)
		{
			button = b;
		}

		public NavButton button { get; private set; }
	}
}
