/*
 * Lets other objects switch the player's GuideUnderwater and BottleInspector components on or off
 * through four methods, each setting one enabled flag.
 */
using UnityEngine;
using AC;

public class GuideUnderwaterActivate : MonoBehaviour {
	
	public void TurnOn(){
		KickStarter.player.GetComponent<GuideUnderwater>().enabled = true;
	}
	
	public void TurnOff(){
		KickStarter.player.GetComponent<GuideUnderwater>().enabled = false;
	}
	
	public void TurnOnBottleInspector(){
		KickStarter.player.GetComponent<BottleInspector>().enabled = true;
	}
	
	public void TurnOffBottleInspector(){
		KickStarter.player.GetComponent<BottleInspector>().enabled = false;
	}
}
