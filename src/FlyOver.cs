/*
 * Sends the player along path through its GuideDehydration component.
 */
using UnityEngine;

public class FlyOver : MonoBehaviour
{
    public BezierPath path;
	
    public void TurnOn() {
        AC.KickStarter.player.GetComponent<GuideDehydration>().FollowTrack(path);
    }
}
