/*
 * Marker event with no data; MenuSystem opens the scene selection and may fade in the dimmer.
 */
using UnityEngine;

namespace SYSAZA.Menu
{
	public class OpenSceneSelectionEvent : GameEvent
	{
		public OpenSceneSelectionEvent ()
		{
		}
	}

}
