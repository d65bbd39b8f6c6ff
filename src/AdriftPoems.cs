// The Adrift story's poems in reading order; the Jesus parts are consecutive so their clip index is poem - first.
public enum AdriftPoems
{
	None = 0,
	AssholeIntroduction,
	RyanAmyFight,
	RyanAmyFightResolution,
	JesusPart1_001, JesusPart1_002, JesusPart1_003, JesusPart1_004, JesusPart1_005, JesusPart1_006, JesusPart1_007,
	JesusPart2_001, JesusPart2_002, JesusPart2_003, JesusPart2_004, JesusPart2_005
}
