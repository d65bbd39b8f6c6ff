/*
 * Hides every child TackDrop at start, then on Drop releases them one at a time, last child first,
 * 0.05 seconds apart.
 */
using UnityEngine;
using System.Collections;

public class DropTacks : MonoBehaviour {
	private TackDrop[] _tacks;

	private void Start() {
		_tacks = GetComponentsInChildren<TackDrop>();
		for (int i = 0; i < _tacks.Length; i++) {
			_tacks[i].GetComponent<Renderer>().enabled = false;
		}
	}

	public void Drop() {
		StartCoroutine("doDrop");
	}

	private IEnumerator doDrop() {
		for (int i = _tacks.Length - 1; i >= 0; i--) {
			_tacks[i].Drop();
			yield return new WaitForSeconds(.05f);
		}
	}
}
