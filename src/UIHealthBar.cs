/*
 * Maps a health ratio onto the heart images, picking a full, partial or empty sprite for each
 * heart.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIHealthBar : MonoBehaviour {

	public Image[] heartImages;
	public Sprite[] heartStateSprites;
	protected float _totalHearts;

	void Awake () {
		_totalHearts = heartImages.Length;
		OnAwake();
	}

	protected virtual void OnAwake() {}

	protected void UpdateHealthBar(float newHealth, float startHealth) {
		// For example, 7 of 10 health with 3 hearts gives hp 2.1, so hearts 0 and 1 get sprite 0,
		// heart 2 gets sprite 1 (0.1 is not above 0.5), and later hearts get sprite 2.
		float hp = (newHealth/startHealth) * _totalHearts;
		int heartState = (int)Mathf.Floor(hp);
		float heartDecimal = hp - heartState;
		for(int i = 0; i < heartImages.Length; i++) {
			int index;
			if(i < heartState) {
				index = 0;//full
			}
			else if(i == heartState && heartDecimal > 0) {
				index = heartDecimal > 0.5f ? 0 : 1;
			}
			else {
				index = 2;
			}
			heartImages[i].sprite = heartStateSprites[index];
		}
	}
}
