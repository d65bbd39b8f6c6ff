/*
 * Selecting a state, by index or by reference, makes it current. The enter message then goes to
 * that state and the exit message to every other listed state. SendMessage is used so a target
 * without the handler is ignored.
 */
using UnityEngine;

public class SceneStateMachine : MonoBehaviour {

	public SceneState currentState;
	public SceneState[] states;

	public static string MESSAGE_ONENTERSTATE = "OnEnterState";
	public static string MESSAGE_ONEXITSTATE = "OnExitState";

	// Use this for initialization
	void Start () {
	
	}
	
	public void Interact(int stateIndex) {
		// stateIndex must fall within the bounds of states.
		Interact( states[stateIndex] );
	}

	public void Interact(SceneState state) {
		currentState = state;
		MessageActiveState ( MESSAGE_ONENTERSTATE );
		// Exit goes to all non-current states, not just the previous one, and only after the new
		// state has entered.
		MessageInActiveStates( MESSAGE_ONEXITSTATE );
	}
	
	public void MessageActiveState( string message ) {
		if ( currentState != null) {
			if( currentState ) {
                currentState.SendMessage(message, SendMessageOptions.DontRequireReceiver);
			}
		}
		else {
			Debug.Log("Scene State not Set");
		}	
	}

	public void MessageInActiveStates( string message ) {
        foreach( SceneState state in states ) {
            // Null or destroyed entries, and the current state, are skipped.
            if( state && state != currentState ) {
                state.SendMessage(message, SendMessageOptions.DontRequireReceiver);
            }
        }
	}
}
