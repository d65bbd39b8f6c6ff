/*
 * Attack state: entering sets a random duration and the Attack1 action on the owner's
 * BabyDragonAI; once Duration reaches zero, Run asks the AI for a new weighted decision.
 */
using UnityEngine;
using ZenteVex;

public class Attack : WeightedState {
	private BabyDragonAI _ai;

	public Attack(GameObject stateOwner) : base(stateOwner) {}
	public Attack(GameObject stateOwner, float startWeight): base(stateOwner, startWeight) {}

	override public void Enter() {
		// The integer overload excludes the max, so 60 to 119.
		Duration = Random.Range(60,120);
		if(_ai == null) {
			_ai = Owner.GetComponent<BabyDragonAI>();
		}
        _ai.SetAction(CharacterAction.Attack1);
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
        if (_ai.HeroIsClose)
        {
            _ai.MakeDecision(0,30,70);
        }
        else
        {
            _ai.MakeDecision(100,0,0);
        }
    }
}
