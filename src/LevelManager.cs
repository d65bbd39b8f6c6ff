/*
 * Runs the death and continue loop. On a player death it pauses music and computes a respawn
 * point. It switches the active character to Tim if the knight is ready. After continueDelay it
 * shows the continue screen and waits for a key or button, then after respawnDelay it respawns.
 * The knight respawns in place, while Tim is spawned off screen on the side away from the dragon.
 */
using UnityEngine;
using System.Collections;

public class LevelManager : Singleton<LevelManager> 
{
	public Camera platformerCamera;
	public GameObject hero;
	public GameObject tim;
	public GameObject bossDragon;

	public GameObject continueScreen;

	public ManagedSound soundManager;
	
	private CameraController2D _cameraController;

	public float continueDelay = 2.0f;
	public float respawnDelay = 2.0f;

	private Vector3 _currentSpawnPointPosition;
	private const float _respawnYOffset = 213.0f;
	private Vector3 _respawnPosition;

	private bool _isShowingContinueScreen;
	/// <summary>
	/// Starts as hero and becomes tim in SwitchToTim. GetHero returns this value, not the hero
	/// field.
	/// </summary>
	private GameObject _activeHero;

	public GameObject GetHero() {
		return _activeHero;
	}

	protected override void Init () {
		_respawnPosition = hero.transform.position;
		_activeHero = hero;
		Events.instance.AddListener<PlayerDeathEvent>(OnPlayerDeathEvent);
		_cameraController = platformerCamera.GetComponent<CameraController2D>();
		continueScreen.SetActive(false);
	}

	/// <summary>
	/// The switch to Tim is decided here at death time, so SpawnCoroutine later takes the Tim
	/// branch.
	/// </summary>
	private void OnPlayerDeathEvent (PlayerDeathEvent e) {
		if(soundManager.source.isPlaying) {
			soundManager.Pause();
		}
		SetRespawnPosition(e.spawnPosition);
		if(_activeHero == hero) {
			Knight knight = _activeHero.GetComponent<Knight>();
			if(knight.readyToSwitchToTim) {
				SwitchToTim();
			}
		}
		StartCoroutine("ContinueCoroutine");
	}

	/// <summary>
	/// If the death x lies left of the camera's left edge, the camera's x is used instead. The y is
	/// raised by 213. Example: a death at y 50 gives 263, while one at y -40 gives 173, which is at
	/// most 213, so it becomes 313.
	/// </summary>
	private void SetRespawnPosition(Vector3 pos) {
		Camera camera = _cameraController.GetComponent<Camera>();
		float xPosition = pos.x < camera.OrthographicBounds().min.x ?
			_cameraController.transform.position.x : pos.x;
		float yPosition = pos.y + _respawnYOffset;
		if(yPosition <= _respawnYOffset) {
			yPosition = _respawnYOffset + 100.0f;
		}
		_respawnPosition = new Vector3(xPosition,yPosition,pos.z);
	}

	private void SwitchToTim() {
		tim.SetActive(true);
		_activeHero = tim;
	}

	private IEnumerator ContinueCoroutine() {
		yield return new WaitForSeconds(continueDelay);
		ShowContinueScreen();
	}

	/// <summary>
	/// Reads the Knight component from whichever character is active. The non-hero branch only runs
	/// when the active character is tim, and still calls SpawnTim on that component.
	/// </summary>
	private IEnumerator SpawnCoroutine() {
		yield return new WaitForSeconds(respawnDelay);
		Knight knight = _activeHero.GetComponent<Knight>();
		if(knight) {
			if(_activeHero == hero) {
				knight.EnableControl();
				knight.Respawn(_respawnPosition);
				_cameraController.SetTarget(_activeHero);
			} else {
				_cameraController.DisableWalls();
				Events.instance.Raise(new NarrativeEvent(NarrativeEvents.SwitchToTim,_respawnPosition));
				Bounds viewBounds = _cameraController.viewBounds;
				// Tim enters 300 units beyond the view edge opposite the dragon. With the dragon
				// to the right, he appears at min.x - 300 at height 360, and SpawnTim also
				// receives the respawn point.
				if(IsDragonToTheRightOfKnight()) {
					knight.SpawnTim(new Vector3(viewBounds.min.x - 300.0f,360.0f,
					                            _respawnPosition.z),
					                _respawnPosition);
				} else {
					knight.SpawnTim(new Vector3(viewBounds.max.x + 300.0f,360.0f,
					                            _respawnPosition.z),
					                _respawnPosition);
				}
			}
		} else {
			Debug.LogError("Could not find Knight Controller to respawn",this);
		}
		if(soundManager.isPaused) {
			soundManager.UnPause();
		}
	}

	private bool IsDragonToTheRightOfKnight() {
		return bossDragon.transform.position.x > hero.transform.position.x;
	}

	private void ShowContinueScreen() {
		_isShowingContinueScreen = true;
		continueScreen.SetActive(true);
		Events.instance.Raise(new CameraEvent(CameraEventType.SwitchToPlatformer));
		StartCoroutine("ContinueKeyListener");
	}

	/// <summary>
	/// The 0.25-second delay keeps a key still held from the death from dismissing the screen at
	/// once. After that the loop checks once per frame for any key or either Ouya interaction
	/// button.
	/// </summary>
	private IEnumerator ContinueKeyListener() {
		yield return new WaitForSeconds(0.25f);
		while(!Input.anyKey) {
			if(OuyaIntegration.GetButtonDown("InteractionA") ||
			   OuyaIntegration.GetButtonDown("InteractionB")) {
				break;
			}
			yield return null;
		}
		HideContinueScreen();
	}

	private void HideContinueScreen() {
		continueScreen.SetActive(false);
		_isShowingContinueScreen = false;
		StartCoroutine(SpawnCoroutine());
	}

	private void OnDestroy() {
		Events.instance.RemoveListener<PlayerDeathEvent>(OnPlayerDeathEvent);
	}
}
