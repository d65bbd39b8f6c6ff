/*
 * Fires fireballs in response to narrative events, spawning each one at the left or right edge of
 * the arcade camera's view and sending it across the screen. Start caches the camera and hero
 * transform and subscribes to narrative events. OnNarrativeEvent maps three of those events to
 * fixed spawn heights, and CreateFireBall turns a side and height into a spawn point and a
 * direction. OnDestroy unsubscribes from the narrative events.
 */
using UnityEngine;
using System.Collections;

public class DragonFireManager : MonoBehaviour 
{
	private const float _groundHeight = 90.0f;
	private const float _heroHeadHeight = 320.0f;

	public Projectile fireBallPrefab;
	private Camera _camera;
	private Transform _heroTransform;
	/// <summary>
	/// Scratch values that CreateFireBall overwrites on every call; nothing carries over between
	/// fireballs.
	/// </summary>
	private Vector2 _curBounds;

	private Vector2 _fireBallDirection;
	public float minWaitTime = 0.5f;
	public float maxWaitTime = 5.0F;

	public enum ScreenSide 
	{
		Left,
		Right
	}

	void Start () {
		_camera = GameObject.Find("ArcadeCamera").GetComponent<Camera>();
		_heroTransform = Singleton<LevelManager>.Instance.hero.transform;
		Events.instance.AddListener<NarrativeEvent>(OnNarrativeEvent);
	}

	/// <summary>
	/// Any other narrative event is ignored. Fireball4 spawns at head height, between the Fireball1
	/// height of 280 and the Fireball5 height of 380.
	/// </summary>
	private void OnNarrativeEvent (NarrativeEvent e) {
		switch(e.name) {
			case NarrativeEvents.Fireball1:
				CreateFireBall(DragonFireManager.ScreenSide.Right,280.0f);
				break;
			case NarrativeEvents.Fireball4:
				CreateFireBall(DragonFireManager.ScreenSide.Right,_heroHeadHeight);
				break;
			case NarrativeEvents.Fireball5:
				CreateFireBall(DragonFireManager.ScreenSide.Right,380.0f);
				break;
		}
	}

	private void CreateRandomFireBall() {
		ScreenSide side = (ScreenSide)(Random.value < 0.5 ? 0 : 1);
		CreateFireBall(side,_heroTransform.position.y);
		StartCoroutine(RandomFireCoroutine(Random.Range(minWaitTime,maxWaitTime)));
	}

	private IEnumerator RandomFireCoroutine(float waitTime) {
		yield return new WaitForSeconds(waitTime);
		CreateRandomFireBall();
	}

	/// <summary>
	/// The side picks both the edge and the heading. For example, Right takes x from the camera's
	/// max bounds and sends the ball along -x, so it crosses the view toward the left.
	/// </summary>
	private void CreateFireBall(ScreenSide side,float yPosition) {
		if(side == ScreenSide.Left) {
			_curBounds = _camera.GetMinBounds();
			_fireBallDirection = Vector2.right;
		} else {
			_curBounds = _camera.GetMaxBounds();
			_fireBallDirection = -Vector2.right;
		}
		// Using the hero's z keeps the fireball in the same depth plane as the hero.
		Vector3 spawnPosition = new Vector3(_curBounds.x,yPosition,_heroTransform.position.z);
		Projectile fireball = fireBallPrefab.Spawn(spawnPosition);
		fireball.Init(gameObject,_fireBallDirection,700.0f);
	}

	private void OnDestroy() {
		StopCoroutine("FireCoroutine");
		Events.instance.RemoveListener<NarrativeEvent>(OnNarrativeEvent);
	}
}
