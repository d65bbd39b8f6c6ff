/*
 * Steers the eagle to a point 40 units above a hero's collider and keeps re-aiming while the hero
 * moves. On arrival it parents the hero to itself, raises EaglePickedup, and follows the children
 * of the EaglePath object. At the end of that path it recycles itself. Awake requires an EaglePath
 * object in the scene.
 */
using System.Collections.Generic;
using UnityEngine;
using Steer2D;

public class EagleAI : MonoBehaviour {
	private GameObject _hero;
    private Transform _heroTransform;

	private Vector3 _currentTargetPosition;
    private Vector3 _pickupPosition;

    private Transform _transform;
	private List<Transform> _flightPath = new List<Transform>();
    private Arrive _arriveSteering;
    private FollowPathTransforms _followPathSteering;
    private SteeringBehaviour _currentBehaviour;
    private SteeringAgent _controller;

    private void Awake() {
        _transform = transform;

        var eaglePath = GameObject.Find("EaglePath");
        foreach (Transform t in eaglePath.transform) {
            _flightPath.Add(t);
        }
    }

	public void SetSteeringController(SteeringAgent agent) {
		_controller = agent;
	}

	public void UpdateInput() {
		// No behaviour exists until a pickup target is set, so there is nothing to track yet.
		if (!_currentBehaviour) {
			return;
		}

		// Re-aims only while arriving, and only when the hero has moved since the last aim.
		if (_currentBehaviour == _arriveSteering && _heroTransform.position != _currentTargetPosition) {
			CalculatePickupPosition();
		}
	}

    private void CalculatePickupPosition() {
        var bc = _hero.GetComponent<BoxCollider2D>();
        // If the hero has no BoxCollider2D, the previous pickup point is kept.
        if (bc) {
            _currentTargetPosition = _heroTransform.position;
            // Hovers above the collider's top: a top at y 10 gives a pickup point at y 50, z 0.
            _pickupPosition = new Vector3(_currentTargetPosition.x, bc.bounds.max.y + 40, 0);
        }

        if (_arriveSteering != null) {
            _arriveSteering.TargetPoint = _pickupPosition;
        }
    }

	public void SetTargetPickupObject(GameObject target) {
		_hero = target;
        _heroTransform = target.transform;

        CalculatePickupPosition();

		// Only the first call creates the Arrive behaviour; later calls just re-aim it through
		// CalculatePickupPosition.
		if (_currentBehaviour == null) {
			_arriveSteering = gameObject.AddComponent<Arrive>();
			_arriveSteering.StopRadius = 8f;
			_arriveSteering.TargetPoint = _pickupPosition;
            _arriveSteering.DrawGizmos = true;
            _arriveSteering.OnArriveEvent += OnArriveAtPickupLocation;

            _currentBehaviour = _arriveSteering;
		}
	}

    public void Pickup(GameObject ob) {
        // Parenting makes the picked-up object move with the eagle.
        ob.transform.parent = _transform;
    }

    public void DropOff(GameObject ob) {
        ob.transform.parent = null;
    }

    private void OnArriveAtEndOfPath() {
        // Unsubscribes before recycling so the handler does not stay attached.
        _followPathSteering.OnArriveEvent -= OnArriveAtEndOfPath;
        gameObject.Recycle();
    }

    private void SetFlightPath() {
        _followPathSteering = gameObject.AddComponent<FollowPathTransforms>();
        _followPathSteering.OnArriveEvent += OnArriveAtEndOfPath;
        _followPathSteering.NextCoordRadius = 80f;
        _followPathSteering.SlowRadius = 30f;
        _followPathSteering.StopRadius = 8f;
        _followPathSteering.DrawGizmos = true;

        _followPathSteering.SetNewPath(_flightPath.ToArray());
        _currentBehaviour = _followPathSteering;
    }

    private void OnArriveAtPickupLocation() {
        _arriveSteering.OnArriveEvent -= OnArriveAtPickupLocation;
        // Removes the Arrive component and nulls the field, so CalculatePickupPosition no longer
        // retargets it.
        Destroy(GetComponent<Arrive>());
        _arriveSteering = null;

        Pickup(_hero);

        Events.instance.Raise(new NarrativeEvent(NarrativeEvents.EaglePickedup, Vector3.zero));

        SetFlightPath();
    }

    private void OnDestroy() {
        // Empties the list of path points when the eagle is destroyed.
        _flightPath.Clear();
    }
}
