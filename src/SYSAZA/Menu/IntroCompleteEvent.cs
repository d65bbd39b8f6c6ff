/*
 * Marker event with no data; MenuSystem handles it once, then sets the scene's start state.
 */
namespace SYSAZA.Menu
{
	public class IntroCompleteEvent : GameEvent
	{
		public IntroCompleteEvent ()
		{
		}
	}
}
