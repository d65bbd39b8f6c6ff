/*
 * Evade state: on entry it caches components, picks a duration and a random point near the hero,
 * then each Run steers the AI toward that point with a ramping input and picks a new point once it
 * arrives.
 */
using UnityEngine;
using ZenteVex;

public class Evade : WeightedState {
	private Transform 				_transform;
	private BabyDragonAI 			_ai;
	private FlyingPlayerController 	_controller;
	private float					_movementSpeed;
	private Vector3					_targetPosition;
	private float					_acceleration;


	public Evade(GameObject stateOwner) : base(stateOwner) {}

	public Evade(GameObject stateOwner, float startWeight): base(stateOwner, startWeight) {}

	override public void Enter() {
		_transform = Owner.transform;
		if(_ai == null) {
			_ai = Owner.GetComponent<BabyDragonAI>();
		}
		if(_controller == null) {
			_controller = Owner.GetComponent<FlyingPlayerController>();	
		}
		_movementSpeed = _controller.groundVelocity;
		Duration = Random.Range(60,120);
		PickTargetPosition();
	}

	override public void Run ()
	{
		base.Run();
		_acceleration += 0.1f;
		MoveTowardsTarget();
		if(Duration == 0) {
			MakeDecision();
		}
	}

	private void MoveTowardsTarget() {
		float dirX = (_targetPosition.x - _transform.position.x)/5.0f;
		float dirY = (_targetPosition.y - _transform.position.y)/3.0f;
		// Example: target 50 units to the right, groundVelocity 5, _acceleration 0.5 gives dirX 10
		// and xx = 10/5*0.5 = 1, full right; as the dragon closes in, xx falls toward zero.
		float xx = Mathf.Clamp(dirX/_movementSpeed*_acceleration,-1,1);
		float yy = Mathf.Clamp(dirY/_movementSpeed*_acceleration,-1,1);

		_ai.SetDirection(xx,yy);

		// Both near-zero inputs count as arrival only after the ramp passes 1, about ten Runs
		// after a pick; only then is a new target picked.
		if(_acceleration > 1 &&  Mathf.Abs(xx) < 0.1 && Mathf.Abs(yy) < 0.1) {
			PickTargetPosition();
		}
	}

	private void PickTargetPosition() {
		_acceleration = 0;
		Vector3 heroPosition = _ai.HeroTransform.position;
		float xx = Random.Range(heroPosition.x-200,heroPosition.x+200);
		float yy = Random.Range(heroPosition.y,heroPosition.y+150);
		_targetPosition = new Vector3(xx,yy,0);
	}

	private void MakeDecision()
	{
		if(_ai.HeroIsClose) {
			_ai.MakeDecision(0,50,50);
		} else {
			_ai.MakeDecision(100,0,0);
		}
	}
}
