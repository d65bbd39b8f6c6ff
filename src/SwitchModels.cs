/*
 * Replaces the mesh on this object's MeshFilter with one of two assigned meshes, whichever public
 * method is called.
 */
using UnityEngine;

/// <summary>
/// Note: Attach this script alongside a MeshFilter script.
/// </summary>
public class SwitchModels : MonoBehaviour {

	public Mesh firstModel;
	public Mesh secondModel;

	public void SecondModel() {

		GetComponent<MeshFilter>().mesh = secondModel;
	}

	public void FirstModel() {

		GetComponent<MeshFilter>().mesh = firstModel;
	}


}
