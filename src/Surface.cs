// The ground's surface kind; its value is the index of the footstep clip.
public enum Surface
{
	DEFAULT,
	BRIDGE,
	GRASS,
	CAVE
}
