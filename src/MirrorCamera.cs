using UnityEngine;
using AC;

public class MirrorCamera : MonoBehaviour {
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		// Rotate Mirror to follow the player's position
		Vector3 playerPos = AC.KickStarter.sysazaFPS.transform.position;
		float angleTerm = Mathf.Atan2(playerPos.x - transform.position.x, playerPos.z - transform.position.z) * Mathf.Rad2Deg;
		transform.localRotation = Quaternion.Euler(10.0f, angleTerm + 180.0f, 0.0f);
	}
}
