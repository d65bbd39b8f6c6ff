/*
 * Marker event with no data; MenuSystem opens the options menu and may fade in the dimmer.
 */
using UnityEngine;

namespace SYSAZA.Menu
{
	public class OpenOptionsEvent : GameEvent
	{
		public OpenOptionsEvent ()
		{
		}
	}

}
