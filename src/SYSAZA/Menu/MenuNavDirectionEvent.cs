/*
 * Raised by MenuNavigation with the pressed NavDirection: Up, Down, Left or Right.
 */
using UnityEngine;

namespace SYSAZA.Menu
{
	public class MenuNavDirectionEvent : GameEvent
	{
		public MenuNavDirectionEvent (NavDirection dir)
		{
			direction = dir;
		}

		public NavDirection direction { get; private set; }
	}
}
