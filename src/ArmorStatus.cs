// Whether the knight wears his armour.
public enum ArmorStatus
{
	Off,
	On,
	Armored = On
}
