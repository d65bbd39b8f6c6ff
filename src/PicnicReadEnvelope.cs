/*
 * The first CheckRead turns the letter hotspot on and both boat hotspots off; every later call
 * does the reverse, turning the letter off and the boats on.
 */
using UnityEngine;
using AC;

public class PicnicReadEnvelope : MonoBehaviour {
	public Hotspot readLetterHotspot;
	public Hotspot boatFrontHotspot;
	public Hotspot boatBackHotspot;
	
	bool hasRead;
	
	public void CheckRead(){
		if (!hasRead){
			readLetterHotspot.TurnOn();
			boatBackHotspot.TurnOff();
			boatFrontHotspot.TurnOff();
			hasRead = true;
		}else{
			readLetterHotspot.TurnOff();
			boatBackHotspot.TurnOn();
			boatFrontHotspot.TurnOn();
		}
	}
	
}
