/*
 * Runs a pause menu and a scene-number picker, and reloads scenes on request or after idle time.
 * Update reads input: it sets hasMenuCombo for the controller overlay and toggleMenuCombo for the
 * full menu, which four touches or Escape open, and it pauses or unpauses once per change of
 * toggleMenuCombo. OnGUI lets the overlay step sceneIndex from -1 to levelCount-1 and lets the
 * full menu pick a scene, set look sensitivity or quit. Once both menus are closed and the index
 * has changed, OnGUI starts LoadNewScene.
 */
using UnityEngine;
using System.Collections;
using AC;
using InControl;

public class ResetScene : MonoBehaviour
{
	/// <summary>
	/// Scene to load, which OnGUI keeps in the range -1 to levelCount-1. The value -1 selects no
	/// scene, so a load only clears the menu flags.
	/// </summary>
	public int sceneIndex = -1;
	/// <summary>
	/// Index last accepted for loading. A sceneIndex that differs from it closes the full menu or
	/// starts a load.
	/// </summary>
	private int prevSceneIndex = -1;
	/// <summary>
	/// Seconds of idle time before a reset to scene 0. A value of -1 turns off both the reset and
	/// its countdown label.
	/// </summary>
	public float idleTimeout = 60f;
	private bool hasButton = false;
	/// <summary>
	/// Overlay flag. In controller mode it follows the held MenuCombo button, unless the overlay
	/// was opened with Start.
	/// </summary>
	public bool hasMenuCombo;
	/// <summary>
	/// Set when the overlay steps the index. After the overlay closes, OnGUI keeps restarting
	/// LoadNewScene until LoadNewScene clears this flag.
	/// </summary>
	public bool hasChangedIndex;
	public bool hasExitButton;
	/// <summary>
	/// Time of the last overlay step, which limits stepping to one step per 0.2 seconds.
	/// </summary>
	private float lastIncrementTime;
	public Texture numberBG;
	/// <summary>
	/// Entry i+1 shows scene i, and entry 0 shows index -1.
	/// </summary>
	public Texture[] numbers;

	/// <summary>
	/// Selection-grid cells shifted by one so that cell i is scene i. With 5 levels and 4 numbers,
	/// cells 0 to 2 get numbers 1 to 3, and cells 3 and 4 stay null.
	/// </summary>
	private Texture[] grid;
	/// <summary>
	/// While this is true, every frame that InteractionA is held starts a load of scene 0.
	/// </summary>
	public bool canResetOnButton;
	private int playerNum;
	public bool savedFreeAimLockState;
	private TDCFPS sysazaFPS;

	void Awake()
	{
		canResetOnButton = false;
		
		if(numbers.Length > 0)
		{
			grid = new Texture[Application.levelCount];
			
			for(int i = 0; i < Application.levelCount; i++)
			{
				if(numbers.Length > i+1)
				{
					grid[i] = numbers[i+1];
				}
			}
		}
		
	}
	
	void Start ()
	{		
		prevSceneIndex = sceneIndex;
	}

	public bool toggleMenuCombo;
	/// <summary>
	/// Value of toggleMenuCombo at the end of the previous frame, so that pausing and unpausing run
	/// once per change.
	/// </summary>
	private bool wasMenuToggled;
	public bool savedCursorState = true;
	/// <summary>
	/// True while the overlay was opened with Start. It stops MenuCombo polling from closing the
	/// overlay and lets InteractionA close it instead.
	/// </summary>
	private bool pauseButtonPressed = false;
	/// <summary>
	/// Free-aim lock from before a Start pause. On close, the lock is released only if it was off
	/// at that time.
	/// </summary>
	private bool wasLocked;
	/// <summary>
	/// Keeps IdleReset from being started again on every frame after the timeout has passed.
	/// </summary>
	private bool idleResetRunning;

	// Update is called once per frame
	void Update ()
	{
		if(!OuyaIntegration.GetInstance().isTouchUI)
		{
			if(!pauseButtonPressed)
			{
				hasMenuCombo = KickStarter.playerInput.InputGetButton("MenuCombo");
			}
			if(KickStarter.playerInput.InputGetButtonDown("Start") || (pauseButtonPressed && KickStarter.playerInput.InputGetButtonDown("InteractionA")))
			{
				hasMenuCombo = !hasMenuCombo;
				pauseButtonPressed = hasMenuCombo;

				if(pauseButtonPressed)
				{
					wasLocked = KickStarter.playerInput.freeAimLock;
					KickStarter.playerInput.SetFreeAimLock(true);
				}
				else
				{					
					if(!wasLocked)
					{
						KickStarter.playerInput.SetFreeAimLock(false);
					}
				}
			}
		}
		else
		{			
			// Four touches open the menu, and it closes as soon as fewer than three touches
			// remain.
			if(TouchManager.TouchCount == 4)
			{				
				toggleMenuCombo = true;
			}
			else if(toggleMenuCombo && TouchManager.TouchCount < 3)
			{
				toggleMenuCombo = false;
			}
		}
		if(Input.GetKeyDown(KeyCode.Escape))
		{
			toggleMenuCombo = !toggleMenuCombo;
		}
		// Acts only on the frame where toggleMenuCombo changes, by comparing it with
		// wasMenuToggled, which is set at the end of Update.
		if(toggleMenuCombo && !wasMenuToggled)
		{
			PauseEverything();
		}
		else if (!toggleMenuCombo && wasMenuToggled)
		{
			UnpauseEverything();
		}		
		if(canResetOnButton)
		{
			bool button = KickStarter.playerInput.InputGetButton("InteractionA");
			if(button)
			{
				sceneIndex = 0;
				StartCoroutine(LoadNewScene());
			}
		}

		if(idleTimeout != -1f && OuyaIntegration.GetInstance().idleTime > idleTimeout && !idleResetRunning)
		{
            idleResetRunning = true;
            StartCoroutine(IdleReset());
		}
		wasMenuToggled = toggleMenuCombo;		
	}

    /// <summary>
    /// Pauses first, then waits one frame on each side of setting scene 0; yield null keeps running
    /// even at timeScale 0. The guard is cleared as soon as the load starts, not when it ends.
    /// </summary>
    IEnumerator IdleReset()
    {
        PauseEverything();
        yield return null;
        sceneIndex = 0;
        yield return null;
        StartCoroutine(LoadNewScene());
        idleResetRunning = false;
    }

    /// <summary>
    /// Saves the free-aim and cursor state before overriding them. Call it once before each
    /// UnpauseEverything, because a second call would save the paused values instead.
    /// </summary>
    void PauseEverything()
    {
        savedFreeAimLockState = KickStarter.playerInput.freeAimLock;
        savedCursorState = KickStarter.playerInput.cursorIsLocked;        
        KickStarter.playerInput.SetFreeAimLock(true);
        KickStarter.playerInput.cursorIsLocked = false;
        AudioListener.pause = true;
        KickStarter.mainCamera.PauseGame();
        Time.timeScale = 0f;
    }

    /// <summary>
    /// Resetting the idle timer here restarts the idle countdown after any unpause.
    /// </summary>
    void UnpauseEverything()
    {
		OuyaIntegration.GetInstance().ResetIdleTimer();
        KickStarter.playerInput.SetFreeAimLock(savedFreeAimLockState);
        KickStarter.playerInput.cursorIsLocked = savedCursorState;        
        AudioListener.pause = false;
        KickStarter.stateHandler.RestoreLastNonPausedState();
        Time.timeScale = 1f;
    }
	
	void OnGUI()
	{
		sceneIndex = Mathf.Clamp(sceneIndex,-1,Application.levelCount-1);
		
		Color preColor = GUI.color;
		int preDepth = GUI.depth;
		
		Vector2 center = new Vector2(Screen.width*0.5f,Screen.height*0.5f);
		float size = 400f;
		float left = center.x-size*0.5f;
		Rect numBGRect = new Rect(left,center.y-size*0.5f,size,size);
		
		if(hasMenuCombo)
		{
			bool incrementLeft = KickStarter.playerInput.InputGetButtonDown("MenuComboLeft");
			bool incrementRight = KickStarter.playerInput.InputGetButtonDown("MenuComboRight") || 
				(OuyaIntegration.GetInstance().isTouchUI && TouchManager.TouchCount > 3);
			// An axis value above 0.5 counts as a forward step and one below -0.5 as a backward
			// step, in addition to the buttons.
			if(KickStarter.playerInput.InputGetAxis("CursorHorizontal") > 0.5f && !_advanced)
			{
				incrementLeft = true;
			}
			else if (KickStarter.playerInput.InputGetAxis("CursorHorizontal") < -0.5f && !_advanced)
			{
				incrementRight = true;
			}
			else
			{
				_advanced = false;
			}
			// With 3 levels, stepping forward from 2 gives 3, which wraps to -1. Stepping back
			// from -1 gives -2, which wraps to 2.
			if(incrementLeft && Time.time - lastIncrementTime > 0.2f)
			{
				sceneIndex++;
				if(sceneIndex == Application.levelCount)
				{
					sceneIndex = -1;
				}
				lastIncrementTime = Time.time;
				hasChangedIndex = true;
			}
			if(incrementRight && Time.time - lastIncrementTime > 0.2f)
			{
				sceneIndex--;
				if(sceneIndex < -1)
				{
					sceneIndex = Application.levelCount-1;
				}
				lastIncrementTime = Time.time;
				hasChangedIndex = true;
			}			
			
			GUI.color = new Color(0.5f,0.5f,0.5f,0.7f);
			GUI.depth = -1000;
			GUI.DrawTexture(numBGRect,numberBG);			
			GUI.color = new Color(0.5f,0.5f,0.5f);
			GUI.depth = -1001;
			// Offset by one so that index -1 draws numbers[0].
			GUI.DrawTexture(new Rect(center.x-50f,center.y-50f,100f,100f),numbers[sceneIndex+1]);
		}
		// Reload scene if the menu has been toggled
		else if(hasChangedIndex)
		{
			// OnGUI runs several times per frame, so stopping first keeps a single pending load
			// until LoadNewScene clears hasChangedIndex.
			StopCoroutine("LoadNewScene");
			StartCoroutine("LoadNewScene");
		}

		// Shown only during the last 15 seconds. With a 60-second timeout and 47.4 seconds idle,
		// it reads 13, rounded from 12.6.
		if(OuyaIntegration.GetInstance().idleTime > idleTimeout - 15 && idleTimeout != -1)
		{
			GUI.Label(new Rect(10,10,400,200),"Player Idle, Resetting in " + Mathf.RoundToInt(idleTimeout - OuyaIntegration.GetInstance().idleTime) + " seconds");
		}
		
		if(toggleMenuCombo)
		{			
			GUI.color = new Color(0.5f, 0.5f, 0.5f, 0.7f);
			GUI.depth = -1000;
			GUI.DrawTexture(numBGRect, numberBG);
			GUI.color = new Color(0.5f, 0.5f, 0.5f);
			GUI.depth = -1001;
			
			float gridSize = 10f;
			float gridWidth = size*0.7f;
			float gridHeight = size*0.3f;
			float gridLeft = center.x-gridWidth*0.5f;
			int horGridNum = 3;
			
			// Size 1 means that the index is 0, aka the main menu, so don't show the selection grid
			if(numbers.Length > 1)
			{
				// Picking a cell replaces sceneIndex, and the check below then closes the menu.
				sceneIndex = GUI.SelectionGrid(new Rect(gridLeft,center.y-gridHeight*0.55f+gridSize, gridWidth, gridHeight), sceneIndex, grid, horGridNum);
			}
			if(sysazaFPS == null)
			{
				sysazaFPS = KickStarter.sysazaFPS;
			}
			// The slider starts from the current horizontal or touch sensitivity and is limited to
			// 1 to 10. The result is written back on every pass, to both axes on controllers.
			float sensitivity = sysazaFPS.sensitivityX;
			if(OuyaIntegration.GetInstance().isTouchUI)
			{
				sensitivity = sysazaFPS.GetTouchXSensitivity();
			}
			sensitivity = GUI.HorizontalSlider(new Rect(gridLeft, center.y + gridHeight - 30, gridWidth, 20), sensitivity, 1, 10);
			GUI.Label(new Rect(gridLeft, center.y + gridHeight - 55, gridWidth, 20), "Look Sensitivity: " + sensitivity);
			
			if(GUI.Button(new Rect(gridLeft, center.y + gridHeight + 20, gridWidth, 20), "Exit"))
			{
				Application.Quit();
			}
			if(OuyaIntegration.GetInstance().isTouchUI)
			{
				sysazaFPS.SetTouchSensitivity(sensitivity);
			}
			else
			{
				sysazaFPS.sensitivityX = sysazaFPS.sensitivityY = sensitivity;
			}
			
			// Closing the menu here lets the next Update unpause, and the following OnGUI pass
			// then starts the load.
			if(sceneIndex != prevSceneIndex)
			{
				toggleMenuCombo = false;
			}
		}
		else if(!toggleMenuCombo && !hasMenuCombo && sceneIndex != prevSceneIndex)
		{
			// Both menus are closed and the index differs, so the new index is recorded and a
			// single load is restarted.
			prevSceneIndex = sceneIndex;
			StopCoroutine("LoadNewScene");
			StartCoroutine("LoadNewScene");
		}
		
		GUI.color = preColor;
		GUI.depth = preDepth;
	}
	
	private bool _advanced = false;
	
	/// <summary>
	/// Unpauses so that time and audio run, re-runs Awake on the RuntimeVariables of the object
	/// tagged PersistentEngine, restores the volume and releases the camera, then loads at the end
	/// of the frame. For index -1 it only clears the three menu flags.
	/// </summary>
	IEnumerator LoadNewScene()
	{
		if(sceneIndex != -1)
		{
			UnpauseEverything();
			RuntimeVariables _runtimeVariables = GameObject.FindWithTag ("PersistentEngine").GetComponent<RuntimeVariables>();
			_runtimeVariables.Awake();			
			AudioListener.volume = 1;
			KickStarter.sysazaFPS.ReleaseCameraForLevelChange();
			yield return new WaitForEndOfFrame();
			Application.LoadLevel(sceneIndex);
		}
		hasChangedIndex = false;
		toggleMenuCombo = false;
		hasMenuCombo = false;
	}
	
	public void ResetOnButton()
	{		
		canResetOnButton = true;
	}
}
