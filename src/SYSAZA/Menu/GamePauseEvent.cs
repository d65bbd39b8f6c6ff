/*
 * Marker event with no data; listeners can tell it apart only by its type.
 */
namespace SYSAZA.Menu
{
	public class GamePauseEvent : GameEvent
	{
		public GamePauseEvent ()
		{
		}
	}
}
