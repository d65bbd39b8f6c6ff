/*
 * On start, loads another scene additively on top of the current one.
 */
using UnityEngine;

public class TestSceneReloadLoader : MonoBehaviour {

	void Start () {
        Application.LoadLevelAdditive("TestBouy");
	}

	void Update () {
	
	}
}
