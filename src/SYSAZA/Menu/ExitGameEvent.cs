/*
 * Marker event with no data; MenuSystem answers it by fading to black and quitting.
 */
using UnityEngine;

namespace SYSAZA.Menu
{
	public class ExitGameEvent : GameEvent
	{
		public ExitGameEvent ()
		{
		}
	}
}
