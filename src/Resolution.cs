/*
 * Width and height pair that only the constructor can set.
 */
using UnityEngine;
public class Resolution {
	public int width { get; private set; }
	public int height { get; private set; }

	public Resolution(int w, int h) {
		width = w; height = h;
	}
}
