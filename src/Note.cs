/*
 * Holds a free-text string on an object and has no behaviour of its own.
 */
using UnityEngine;

public class Note : MonoBehaviour {
	
	public string note;
	
}
