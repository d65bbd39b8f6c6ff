// How a poem line is timed: Timer by its own delays and duration, String by its voice clip.
public enum AudioTime
{
	Timer,
	String
}
