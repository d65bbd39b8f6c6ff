// Progress of one Astrolabe phase.
public enum PhaseState
{
	None,
	Began,
	Complete
}
