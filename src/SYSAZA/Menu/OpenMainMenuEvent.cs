/*
 * Marker event with no data; MenuSystem opens the main menu or loads index 0.
 */
using UnityEngine;

namespace SYSAZA.Menu
{
	public class OpenMainMenuEvent : GameEvent
	{
		public OpenMainMenuEvent ()
		{
		}
	}
}
