/*
 * Supplies input for the baby dragon. Each UpdateInput clears the axes and queued actions, then
 * runs a weighted state machine over three states keyed Idle, Attack and Evade. SetDirection,
 * SetAction, HeroIsClose and MakeDecision are public hooks for steering that input.
 */
using UnityEngine;
using System.Collections.Generic;
using ZenteVex;

public class BabyDragonAI : CharacterInput
{
    public float closeDistance;

	//cache transform to avoid calling GetComponent<>
	//cache mag squared to avoid calling square roots
	private Transform _transform;
    
	private float _closeDistanceSQ;
    private Vector3 _currentDistance;
    
	private WeightedStateMachine _stateMachine;
    public Transform HeroTransform { get; set; }

	void Start()
	{	
		_transform = transform;
		
		// Squared once so HeroIsClose can compare with sqrMagnitude and skip a square root;
		// closeDistance 10 gives 100.
		_closeDistanceSQ = closeDistance * closeDistance;
        var hero = LevelManager.Instance.hero;
        HeroTransform = hero.transform;

		var states = new Dictionary<string, WeightedState>
		{ 
            { "Idle", new Idle(gameObject) },
            { "Attack", new Attack(gameObject) },
            { "Evade", new Evade(gameObject) }
		};

		// The machine starts in the state keyed Idle, and these keys must match the names used in
		// MakeDecision.
		_stateMachine = new WeightedStateMachine(states, "Idle");
	}

	public override void UpdateInput()
	{
		// Cleared on every call, so a direction or action lasts only until the next UpdateInput
		// unless it is set again.
		x = y = 0.0f;
		actions.Clear();

		_stateMachine.Run();
	}


	public void MakeDecision(float idleWeight, float attackWeight, float evadeWeight)
	{
		_stateMachine.SetWeight("Idle", idleWeight);
		_stateMachine.SetWeight("Attack", attackWeight);
		_stateMachine.SetWeight("Evade", evadeWeight);
		// All three weights are set before GetWeightedDecision picks the next state from them.
		_stateMachine.SetState(this._stateMachine.GetWeightedDecision());
	}

	public bool HeroIsClose
	{ 
		get
		{
			_currentDistance = this.HeroTransform.position - _transform.position;
			return _currentDistance.sqrMagnitude <= this._closeDistanceSQ;
		}
	}

	public void SetDirection(float newX, float newY)
	{
		x = newX;
		y = newY;
	}

	public void SetAction(CharacterAction action)
	{
		this.RequestAction(action);
	}
}
