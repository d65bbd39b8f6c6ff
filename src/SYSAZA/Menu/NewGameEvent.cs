/*
 * Marker event with no data; MenuSystem answers it by resetting progress and loading index 1.
 */
using UnityEngine;

namespace SYSAZA.Menu
{
	public class NewGameEvent : GameEvent
	{
		public NewGameEvent ()
		{
		}
	}
}
