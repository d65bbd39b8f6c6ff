/*
 * Switches footstep sounds to match the surface under the walker, chosen from the tag of the 2D
 * collider passed to Collide.
 */
using UnityEngine;

public class JalmeraFootstepsSoundSwitcher : MonoBehaviour {

	public enum Surface {DEFAULT, BRIDGE, GRASS, CAVE}
	public ManagedSound footstepSounds;
	public Surface currentSurface;
	
	public void Collide(Collider2D collision){

		Debug.Log(collision.gameObject.name + "has a tag: " + collision.gameObject.tag);

		// Any tag not listed stays DEFAULT. The ManagedSound is only called when the surface
		// actually changes.
		Surface _surface = Surface.DEFAULT;
		switch (collision.gameObject.tag) {
		case "Bridge":
			_surface = Surface.BRIDGE;
			break;
		case "Grass":
			_surface = Surface.GRASS;
			break;
		case "Cave":
			_surface = Surface.CAVE;
			break;
		}
		if(_surface != currentSurface){
			ChangeSurface(_surface);
		}
	}
	
	void ChangeSurface(Surface _surface){
		currentSurface = _surface;
		// The enum value is the sound index: DEFAULT 0, BRIDGE 1, GRASS 2, CAVE 3.
		if(footstepSounds != null){footstepSounds.PlayAtIndex((int)currentSurface, true, false, true);}
	}
	
}
