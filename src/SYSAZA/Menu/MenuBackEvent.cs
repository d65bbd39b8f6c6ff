/*
 * Marker event with no data; MenuSystem answers it by reopening the previous menu.
 */
using UnityEngine;

namespace SYSAZA.Menu
{
	public class MenuBackEvent : GameEvent
	{
		public MenuBackEvent ()
		{
		}
	}
}
