// The hit effects VfxManager can spawn.
public enum VFX
{
	Spark,
	ArmorExplode
}
