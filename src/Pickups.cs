// The kinds of pickup; the value is what IPickup.Pickup returns to the knight.
public enum Pickups
{
	Armor = 0,
	Potion = 2
}
