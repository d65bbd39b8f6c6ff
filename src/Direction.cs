// A horizontal facing, its value the sign of x.
public enum Direction
{
	Left = -1,
	Right = 1
}
