// How far a poem of the Adrift story has been read.
public enum AdriftPoemState
{
	None = 0,
	Began,
	Complete
}
