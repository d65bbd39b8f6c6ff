/*
 * Turns on the water object half a second after start and loads the loader scene when R is
 * pressed.
 */
using UnityEngine;

public class TestSceneReload : MonoBehaviour {

	public GameObject water;

	void Start () {
		Invoke("TurnOnWater", 0.5f);
	}

	void TurnOnWater() {
		water.gameObject.SetActive(true);
	}

	void Update () {
		if (Input.GetKeyDown("r")) {
			Application.LoadLevel("TestBouyLoader");
		}
	}
}
