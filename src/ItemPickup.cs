/*
 * Raises an item pickup event, recycles this object, and returns its type as an integer.
 */
using UnityEngine;

public class ItemPickup : MonoBehaviour, IPickup {

	public Pickups pickupType;

	public int Pickup()
	{
		Events.instance.Raise(new ItemPickupEvent(gameObject, pickupType));
		gameObject.Recycle();

		return (int)pickupType;
	}
}
