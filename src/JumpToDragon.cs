/*
 * When K is pressed it stops every Cutscene, then respawns the Hero at Cave4SpawnPoint with armor,
 * input, a weapon and raised jump and run speeds. It also switches the arcade camera to platformer
 * mode and hides the fader and title screen. Start caches the hero, spawn point and cutscenes, so
 * they must already exist in the scene when Start runs.
 */
using UnityEngine;
using AC;

public class JumpToDragon : MonoBehaviour
{
	private GameObject _hero;
	private Transform _spawnPoint;
	private GameObject _fader;
	private GameObject _titleScreen;
	private Cutscene[] _cutscenes;
	private Camera _camera;

	/// <summary>
	/// Set after the first jump, so later K presses do nothing.
	/// </summary>
	private bool _hasJumped;
	
	private void Start()
	{
		_hero = GameObject.Find("Hero");
		_spawnPoint = GameObject.Find("Cave4SpawnPoint").transform;
		// Found once at Start, so cutscenes created later are not in this array.
		_cutscenes = FindObjectsOfType(typeof(Cutscene)) as Cutscene[];
	}
	
	private void Update()
	{
		if(_hasJumped){
			return;
		}

		// For developer testing, you can press "k" and go straight to the end of the game
		if(Input.GetKeyDown(KeyCode.K)){
			KillCurrentCutscene();
			ReadyPlayer();
			ReadyCameras();
			_hasJumped = true;
		}
	}

	private void ReadyCameras()
	{
		_camera = GameObject.Find("ArcadeCamera").GetComponent<Camera>();
		if(_camera == null){
			Debug.LogError("Cannot find main camera", this);
		}

		var controller = _camera.transform.GetComponent<CameraController2D>();
		if(controller == null){
			Debug.LogError("Cannot find CameraController2D", this);
		}
		
		controller.limitBackwardsMovement = true;
		controller.Zoom(2000f, 0.1f);
		Events.instance.Raise(new CameraEvent(CameraEventType.SwitchToPlatformer));

		_fader = GameObject.Find("Fader");
		if(_fader){
			_fader.SetActive(false);
		}

		_titleScreen = GameObject.Find("TitleScreen");
		if(_titleScreen){
			_titleScreen.SetActive(false);
		}
	}

	private void ReadyPlayer()
	{	
		var knight = _hero.GetComponent<Knight>();
		var view = _hero.GetComponent<KnightViewController>();
		// Clears the baby and brave animation state before respawning, so the knight starts from
		// idle.
		view.ClearBabyBrave();

		knight.Respawn(_spawnPoint.position);
		knight.PutArmorOn();

		_hero.GetComponent<KnightInput>().EnableInput();

		var machine = _hero.GetComponent<PlatformShooterController>();
		// SetSuperJump also marks the jump as a power-up, so a later Init in the controller keeps
		// 1450.
		machine.SetSuperJump(1450);
		machine.SetHorizontalVelocity(550f);
		machine.hasWeapon = true;
	}
	
	private void KillCurrentCutscene()
	{
		for (int i = 0; i < _cutscenes.Length; i++) {
			_cutscenes[i].Kill();
		}
	}
}
