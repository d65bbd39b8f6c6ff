/*
 * Idle state: waits a random Duration of 10 to 29, then asks the AI for a weighted decision
 * depending on whether the hero is close.
 */
using UnityEngine;
using ZenteVex;

public class Idle : WeightedState {
	private BabyDragonAI _ai;

	public Idle(GameObject stateOwner) : base(stateOwner) {}
	public Idle(GameObject stateOwner, float startWeight): base(stateOwner, startWeight) {}

	override public void Enter() {
		Duration = Random.Range(10,30);
		if(_ai == null) {
			_ai = Owner.GetComponent<BabyDragonAI>();
		}
	}
	override public void Run ()
	{
		base.Run();
		if(Duration == 0) {
			MakeDecision();	
		}
	}

	void MakeDecision()
	{
		if(_ai.HeroIsClose) {
			// Each set of weights sums to 100.
			_ai.MakeDecision(20,50,30);	
		} else {
			_ai.MakeDecision(50,0,50);
		}
	}
}
