// Story events raised as NarrativeEvent (names are parsed from inspector strings, so keep them exact).
public enum NarrativeEvents
{
	None,
	TimTakeUp,
	TimReadyToFight,
	SwitchToTim,
	EndLevel,
	BossBattle,
	EaglePickedup,
	EagleDropOff,
	Fireball1,
	Fireball2,
	Fireball3,
	Fireball4,
	Fireball5
}
