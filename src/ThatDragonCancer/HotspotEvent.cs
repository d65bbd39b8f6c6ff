/*
 * Declares an event handler type taking a sender and event arguments.
 */
namespace ThatDragonCancer
{
	public delegate void HotspotEvent(object sender, System.EventArgs e);
}
