/*
 * Editor tool whose inspector checkboxes act as one-shot buttons: each runs once in Update, also
 * in edit mode, then clears itself.
 */
using UnityEngine;
using System.Collections.Generic;

[ExecuteInEditMode]
public class ReplaceLPFilters : MonoBehaviour {

	public bool replace;
	public bool re_enable;


	
	// Update is called once per frame
	void Update () {
	
		if (replace) {
			Replace();
		}

		if (re_enable) { // this resets all the SoundPropagations
			EnableSoundPropagation();
		}
	}


	void Replace() {
		
		
		List<GameObject> affected = new List<GameObject>();
		
		SoundPropagation[] listSPs = FindObjectsOfType<SoundPropagation>();
		
		if (listSPs != null) {
			foreach (SoundPropagation sp in listSPs) {
				affected.Add(sp.gameObject);
	

				SoundResourceManager srm = sp.gameObject.GetComponent<SoundResourceManager>();

				if (srm != null) srm.enabled = false;

				DestroyImmediate(sp);
				
			}
			
			// SoundPath is added only after every SoundPropagation has been destroyed and its
			// object's SoundResourceManager disabled.
			for (int i=0; i<affected.Count; i++) {
				affected[i].AddComponent<SoundPath>();
			}
		}
		
		replace = false;
	}

	void EnableSoundPropagation() {

		SoundPropagation[] arrSPs = FindObjectsOfType<SoundPropagation>();

		if (arrSPs != null) {
			foreach(SoundPropagation sp in arrSPs) {
				// Turning each component off and on again reruns its OnDisable and OnEnable.
				sp.enabled = false;
				Debug.Log(sp.gameObject.name +" SoundPropagation disabled.");
				sp.enabled = true;
				Debug.Log(sp.gameObject.name +" SoundPropagation enabled.");
			}
		}
		re_enable = false;
	}
}
