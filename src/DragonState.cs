// What the boss dragon is doing.
public enum DragonState
{
	Idle,
	AnimatingIn,
	AnimatingOut,
	Attacking
}
