/*
 * Sets isAtLocation when a Human-tagged collider enters this trigger and clears it when one
 * leaves.
 */
using UnityEngine;

public class Location : MonoBehaviour {

	public bool isAtLocation;
		

	void OnTriggerEnter(Collider other)
	{
		if(other.CompareTag("Human")){
			isAtLocation=true;
		}
	}
	void OnTriggerExit(Collider other)
	{
		if(other.CompareTag("Human")){
			isAtLocation=false;
		}
	}
}
