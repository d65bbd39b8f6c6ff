/*
 * Marker event with no data, raised by MenuSystem shortly before loading a scene.
 */
namespace SYSAZA.Menu
{
	public class BeforeLoadLevelEvent : GameEvent
	{
		public BeforeLoadLevelEvent ()
		{
		}
	}
}
