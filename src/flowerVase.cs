using UnityEngine;

public class FlowerVase : MonoBehaviour {

    public GameObject prefabFlowerBug;
	
	// Update is called once per frame
	void Update () {
	
	}
}
