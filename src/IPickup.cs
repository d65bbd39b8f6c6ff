// An item the hero takes by touching it; returns the (int) Pickups kind.
public interface IPickup
{
	int Pickup();
}
