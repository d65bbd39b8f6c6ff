/*
 * Drops helper pickups above the hero: a potion when the player is poisoned, and armor on respawn
 * once armor has been picked up. Each request goes through CheckIfGraceIsNeeded. It drops if this
 * type has no record, if minSecondsBetweenDrops have passed since the last drop, or if the last
 * drop is off screen. The drop itself is a 1.5-second coroutine, and only one can be pending at a
 * time. Picking an item up clears its record. A heal cancels a pending drop. A death once the hero
 * is ready to switch to Tim cancels the pending drop and stops all player-event handling.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Collections;

public class Grace : Singleton<Grace> 
{
	public GraceItem[] graceItems;
	
	public float minSecondsBetweenDrops;

	public GameObject armorDropSoundPrefab;

	private Knight _hero;
	private Transform _heroTransform;
	private CameraController2D _cameraController;

	/// <summary>
	/// True while DropCoroutine is waiting, so later requests are ignored rather than queued.
	/// </summary>
	private bool _isWaiting;

	[Serializable]
	public class GraceItem 
	{
		public Pickups pickupType;
		public GameObject prefab;
	}

	/// <summary>
	/// Records when and where the most recent drop of one pickup type happened. The position passes
	/// through a Vector2 parameter, so the stored z is always 0.
	/// </summary>
	private class DropRecord 
	{
		public float time;
		public Vector3 position;

		public DropRecord(float dropTime,Vector2 dropPosition) {
			time = dropTime;
			position = dropPosition;
		}
	}

	/// <summary>
	/// Keyed by (int)Pickups, with one record per type. A new drop of the same type overwrites the
	/// old record.
	/// </summary>
	private Dictionary<int,DropRecord> _dropDict = new Dictionary<int,DropRecord>();

	protected override void Init () {
		Events.instance.AddListener<ItemPickupEvent>(OnItemPickupEvent);
		Events.instance.AddListener<PlayerPoisonEvent>(OnPlayerPoisonEvent);
		Events.instance.AddListener<PlayerDeathEvent>(OnPlayerDeathEvent);
		Events.instance.AddListener<PlayerRespawnEvent>(OnPlayerRespawnEvent);
		Events.instance.AddListener<PlayerHealEvent>(OnPlayerHealEvent);
	}

	private void Start() {
		GameObject player = Singleton<LevelManager>.Instance.hero;
		_hero = player.GetComponent<Knight>();
		_heroTransform = player.transform;
		_cameraController = GameObject.Find("ArcadeCamera").GetComponent<Camera>().GetComponent<CameraController2D>();
	}

	private void OnPlayerPoisonEvent (PlayerPoisonEvent e) {
		CheckIfGraceIsNeeded(Pickups.Potion);
	}

	private void OnPlayerDeathEvent (PlayerDeathEvent e) {
		// Once the game is switching to Tim, no further grace drops are wanted, so player events
		// stop being handled entirely.
		if(_hero.readyToSwitchToTim) {
			CancelDrop();
			RemovePlayerListeners();
		}
	}

	private void OnPlayerRespawnEvent (PlayerRespawnEvent e) {
		if(_hero.hasPickedUpArmor && !_hero.readyToSwitchToTim) {
			CheckIfGraceIsNeeded(Pickups.Armor);
		}
	}

	private void  OnPlayerHealEvent (PlayerHealEvent e) {
		CancelDrop();
	}

	/// <summary>
	/// The coroutine is started by name so that CancelDrop can stop it by name. Its arguments are
	/// packed into one object array because a string-started coroutine takes a single parameter.
	/// </summary>
	private void InitializeDrop(Pickups dropType) {
		if(_isWaiting) {
			return;
		}
		StartCoroutine("DropCoroutine",new object[] {1.5f,dropType});
	}

	private IEnumerator DropCoroutine(object[] parms) {
		float waitTime = (float)parms[0];
		Pickups itemDrop = (Pickups)parms[1];
		_isWaiting = true;
		yield return new WaitForSeconds(waitTime);
		FinalizeDrop(itemDrop);
		// When the coroutine is stopped, this line never runs, which is why CancelDrop clears the
		// flag itself.
		_isWaiting = false;
	}

	/// <summary>
	/// Only the first graceItems entry whose type matches is spawned. If none matches, nothing
	/// drops and no record is written.
	/// </summary>
	private void FinalizeDrop(Pickups dropType) {
		for(int i = 0; i < graceItems.Length; i ++) {
			if(graceItems[i].pickupType == dropType) {
				GraceItem pickUpItem = graceItems[i];
				Vector3 dropPosition = DetermineDropPosition();
				GameObject itemGameObject = pickUpItem.prefab.Spawn(dropPosition);
				DroppableItemPickup droppedItem = itemGameObject.GetComponent<DroppableItemPickup>();
				droppedItem.Drop();
				_dropDict[(int)pickUpItem.pickupType] = new DropRecord(Time.time,dropPosition);

				if(dropType == Pickups.Armor) {
					armorDropSoundPrefab.SetActive(true);
					GameObject soundGameObject = armorDropSoundPrefab.Spawn();
					// Parenting the sound at local zero makes it travel with the falling item.
					soundGameObject.transform.parent = droppedItem.transform;
					soundGameObject.transform.localPosition = Vector3.zero;
					soundGameObject.gameObject.SetActive(true);
					soundGameObject.GetComponent<ManagedSound>().PlayAndFade(0.3f);
				}
				break;
			}
		}
	}

	private void CancelDrop() {
		StopCoroutine("DropCoroutine");
		_isWaiting = false;
	}

	private void OnItemPickupEvent (ItemPickupEvent e) {
		_dropDict.Remove((int)e.pickupType);
	}

	/// <summary>
	/// Worked example: minSecondsBetweenDrops is 10, and a potion dropped 4 seconds ago is still
	/// inside the view, so no drop happens. If that potion has scrolled out of view, a new one
	/// drops right away.
	/// </summary>
	private void CheckIfGraceIsNeeded(Pickups itemType) {
		if(itemType == Pickups.Armor && !_hero.hasPickedUpArmor) {
			return;
		}
		DropRecord dropEvent;
		if(_dropDict.TryGetValue((int)itemType,out dropEvent)) {
			if(TimeCheck(dropEvent.time,Time.time)) {
				InitializeDrop(itemType);
			} else if(!PreviousDropInViewCheck (dropEvent.position)) {
				InitializeDrop(itemType);
			}
		} else {
			InitializeDrop(itemType);
		}
	}

	/// <summary>
	/// Places the drop 50 units above the top of the camera view, directly over the hero, so it
	/// enters from off screen.
	/// </summary>
	private Vector3 DetermineDropPosition() {
		Bounds cameraBounds = _cameraController.viewBounds;
		return new Vector3(_heroTransform.position.x,
		                   cameraBounds.max.y + 50.0f,
		                   _heroTransform.position.z);
	}

	private bool PreviousDropInViewCheck(Vector3 prevDropPosition) {
		return _cameraController.viewBounds.Contains(prevDropPosition);
	}

	private bool TimeCheck(float prevDropTime,float currentTime) {
		// Worked example: the previous drop was at 12.0, now is 20.0, and the minimum is 8, so 8
		// >= 8 passes.
		return currentTime - prevDropTime >= minSecondsBetweenDrops;
	}

	private void RemovePlayerListeners() {
		Events.instance.RemoveListener<PlayerPoisonEvent>(OnPlayerPoisonEvent);
		Events.instance.RemoveListener<PlayerDeathEvent>(OnPlayerDeathEvent);
		Events.instance.RemoveListener<PlayerRespawnEvent>(OnPlayerRespawnEvent);
		Events.instance.RemoveListener<PlayerHealEvent>(OnPlayerHealEvent);
	}

	/// <summary>
	/// Clears the inspector array and the drop records on teardown, after every listener is
	/// removed.
	/// </summary>
	private void OnDestroy() {
		Events.instance.RemoveListener<ItemPickupEvent>(OnItemPickupEvent);
		RemovePlayerListeners();
		Array.Clear(graceItems,0,graceItems.Length);
		_dropDict.Clear();
	}
}
