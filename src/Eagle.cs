/*
 * Adds an EagleAI on wake, gives it this object's SteeringAgent, and forwards pickup targets,
 * drop-offs and per-frame input updates to it.
 */
using UnityEngine;
using Steer2D;

public class Eagle : MonoBehaviour {
	private EagleAI _input;
    private SteeringAgent _controller;

    private void Awake() {
		_input = gameObject.AddComponent<EagleAI>();
		_controller = GetComponent<SteeringAgent>();
		_input.SetSteeringController(_controller);
	}

    public void PickupHero(GameObject hero) {
        _input.SetTargetPickupObject(hero);
    }

    public void DropHero(GameObject hero) {
        _input.DropOff(hero);
    }

    private void Update() {
        _input.UpdateInput();
    }
}
