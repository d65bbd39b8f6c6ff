/*
 * Event carrying a build index; MenuSystem closes all menus and loads that index unchanged.
 */
namespace SYSAZA.Menu
{
	public class LoadLevelEvent : GameEvent
	{
		public LoadLevelEvent (int i)
		{
			index = i;
		}

		public int index { get; private set; }
	}
}
