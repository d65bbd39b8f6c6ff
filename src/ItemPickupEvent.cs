/*
 * Read-only event payloads for item pickups, narrative triggers with a position, visual effects
 * with a 2D position and owner transform, and camera events; each sets its values only in its
 * constructor.
 */
using UnityEngine;

public class ItemPickupEvent : GameEvent {
	public ItemPickupEvent(GameObject itm, Pickups itemType)
	{
		item = itm;
		pickupType = itemType;
	}
	public GameObject item
	{
		get;
		private set;
	}  
	public Pickups pickupType
	{
		get;
		private set;
	}
}
public class NarrativeEvent : GameEvent {
	public NarrativeEvent(NarrativeEvents eventName, Vector3 pos)
	{
		name = eventName;
		position = pos;
	}

	public NarrativeEvents name
	{
		get;
		private set;
	}  

	public Vector3 position
	{
		get;
		private set;
	}
}
public class VfxEvent : GameEvent {
	/// <summary>
	/// Unlike NarrativeEvent, the position here is a Vector2.
	/// </summary>
	public VfxEvent(VFX eventName, Vector2 pos, Transform ownerTrans)
	{
		position = pos;
		name = eventName;
		ownerTransform = ownerTrans;
	}
	
	public Vector2 position
	{
		get;
		private set;
	}  
	
	public VFX name
	{
		get;
		private set;
	}

	public Transform ownerTransform
	{
		get;
		private set;
	}
}
public class CameraEvent : GameEvent {
	/// <summary>
	/// CAMERA_EVENT_ZOOM is an alias for CameraEventType.SwitchToPlatformer, so code using either
	/// name compares equal.
	/// </summary>
	public static class EventType { public const CameraEventType CAMERA_EVENT_ZOOM = CameraEventType.SwitchToPlatformer; }
	public CameraEvent(CameraEventType eType)
	{
		eventType = eType;
	}
	
	public CameraEventType eventType
	{
		get;
		private set;
	}
}
