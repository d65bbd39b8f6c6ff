// Named places a landmark transform can stand for.
public enum Landmarks
{
	Proclus,
	Ransom
}
