/*
 * Represents one selectable scene state and finds the state machine on its parent object in Awake;
 * Interact passes itself to that machine, which then calls OnEnterState or OnExitState to run the
 * optional interactions.
 */
using UnityEngine;

public class SceneState : MonoBehaviour {

	public AC.Interaction onEnterStateInteraction;
	public AC.Interaction onExitStateInteraction;

	private SceneStateMachine _stateMachine;

	// Use this for initialization
	void Awake () {
        // A parent with a SceneStateMachine is required, or Interact cannot reach one.
        _stateMachine = transform.parent.GetComponent<SceneStateMachine>();
	}
	
	public void Interact() {
        _stateMachine.Interact(this);
	}

    public void OnEnterState() {
        if( onEnterStateInteraction ) {
            onEnterStateInteraction.Interact();
        }
    }

    public void OnExitState() {
        if( onExitStateInteraction ) {
            onExitStateInteraction.Interact();
        }
    }
}
