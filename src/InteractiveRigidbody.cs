/*
 * Makes an object fall when the gravity message arrives, and after a collision while falling,
 * sends the dropped message to its own OnTagMessage handlers droppedTimeout seconds later.
 */
using UnityEngine;

public class InteractiveRigidbody : MonoBehaviour {
	
	bool 		gravityActive = false;
	public string		gravityOnMessage = "GravityOn";
	public string		droppedMessage = "Dropped";
	public float		droppedTimeout = 3f;

	public void Awake () {
		gravityActive = false;
	}
	
	public void OnTagMessage ( string message ) {
		if ( message == gravityOnMessage ) {
			this.GetComponent<Rigidbody>().useGravity = true;
			this.GetComponent<Rigidbody>().isKinematic = false;
			
			gravityActive = true;
		}
	}
	
	public void OnCollisionEnter( Collision c ) {
		
		if ( c.contacts.Length > 0 ) {
			Debug.Log( "Collision with somethign: " + c.contacts[0].otherCollider.name );
		}
		
		if ( gravityActive ) {
			// The first collision after gravity is on schedules the Dropped call.
			Invoke( "Dropped", droppedTimeout );
			gravityActive = false;
		}
	}
	
	public void Dropped(){
		SendMessage ( "OnTagMessage", droppedMessage );
	}
}
