// The story beats raised as NarrativeEvent (names are parsed from inspector strings, so they stay exact).
public enum NarrativeEvents
{
	TimTakeUp,
	EndLevel,
	SwitchToTim,
	TimReadyToFight,
	Fireball1,
	Fireball2,
	Fireball3,
	Fireball4,
	Fireball5,
	EaglePickedup,
	EagleDropOff,
	BossBattle
}
