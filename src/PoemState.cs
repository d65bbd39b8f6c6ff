// Progress of one Dehydration poem.
public enum PoemState
{
	None,
	Began,
	Complete
}
