/*
 * Activates every Hotspot found under the object named HotspotManager when the scene wakes, then
 * calls hm.Hit on each left mouse press.
 */
using UnityEngine;

namespace ThatDragonCancer{
	public class ActivateHotspots : MonoBehaviour {
		public HotspotManager hm;
		// Use this for initialization
		void Awake () {
			Hotspot[] hotspots = GameObject.Find ("HotspotManager").GetComponentsInChildren<Hotspot>();
			for (int i=0; i<hotspots.Length; i++) {
				hotspots[i].Activate();
			}
		}
		
		void Start () {
	
		}
		
		// Update is called once per frame
		void Update () {
			if ( Input.GetMouseButtonDown(0) ) {
				hm.Hit();
			}
		}
	}
}
