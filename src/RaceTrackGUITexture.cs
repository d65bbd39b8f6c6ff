/*
 * Once, in Start, scales a GUITexture's pixel inset and a GUIText's font size and offset by the
 * screen height divided by baseScreenHeight. baseScreenHeight is a float, so the division is not
 * truncated: at 1080 pixels the ratio is 1.5, a 256 width becomes 384 and font size 30 becomes 45.
 */
using UnityEngine;

public class RaceTrackGUITexture : MonoBehaviour {
	private GUITexture texture;
	private GUIText text;
	
	public float x;
	public float y;
	public float width = 256;
	public float height = 256;
	public float fontSize = 30;
	
	public float baseScreenHeight = 720;


	
	void Start () {
		texture = GetComponent<GUITexture>();
		text = GetComponent<GUIText>();
		
		float ratio = Screen.height / baseScreenHeight;
		
		if (texture != null) {
			texture.pixelInset = new Rect(x * ratio, y * ratio, width * ratio, height * ratio);
		}
		
		if (text != null) {
			text.fontSize = System.Convert.ToInt32(ratio * fontSize);
			text.pixelOffset = text.pixelOffset * ratio;
		}
	}
}
