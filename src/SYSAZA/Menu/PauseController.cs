/*
 * Toggles game pause from the Pause input action, from an on-screen button on mobile, or from a
 * ResumeEvent. Both pause and resume are staged with coroutines. Pause freezes the game at once,
 * fires OnPause after 0.15 s and finishes after another 0.85 s. Resume fires OnResume at once but
 * unfreezes the game only after 1.5 s. The static flags let other code read this state.
 */
using UnityEngine;
using System.Collections;

namespace SYSAZA.Menu
{
	public class PauseController : MonoBehaviour
	{
		public delegate void PauseDelegate();
		public event PauseDelegate OnPause;
		public event PauseDelegate OnResume;

		/// <summary>
		/// isPaused stays true until the resume delay ends, and isPausing is true during the first
		/// second of a pause; OnDestroy resets both because they are static.
		/// </summary>
		public static bool isPaused = false;
		public static bool isPausing = false;
		
		private PauseButton _pauseButton;
		private GamePauser _gamePauser;
		private MenuActions _menuActions;
		
		private bool _listenForPauseButton = false;
		
		private void Awake()
		{
			CacheComponents();
			AddEventListeners();
		}
		
		private void CacheComponents()
		{
			_gamePauser = gameObject.AddComponent<GamePauser>();
			PauseButton[] pauseButtons = gameObject.GetComponentsInChildren<PauseButton>(true);
			// The first PauseButton found is used, including one on an inactive child.
			_pauseButton = pauseButtons[0];
		}

		private void AddEventListeners()
		{
			Events.instance.AddListener<ResumeEvent>( OnResumeMenuButtonPress );
		}

		private void Start()
		{
			SetupMenuActions();
		}
		
		private void SetupMenuActions()
		{
			_menuActions = new MenuActions();
			BindInputActions();
		}
		
		private void BindInputActions() 
		{
			// Pause is bound to the Escape key and to InControl's Command control.
			_menuActions.Pause.AddDefaultBinding(InControl.Key.Escape);
			_menuActions.Pause.AddDefaultBinding(InControl.InputControlType.Command);
		}	
		

		private void Update()
		{
			// Input is ignored until Enable is called.
			if(!_listenForPauseButton) return;
			
			if(_menuActions.Pause.WasPressed)
			{
				HandleButtonPress();
			}
		}
		
		private void HandleButtonPress()
		{
			if(isPaused)
			{
				Resume();
			}
			else
			{
				Pause();
			}
		}
		
		private void Pause()
		{
			if(isPaused) return;
			
			isPaused = true;
			isPausing = true;
			_pauseButton.AnimateOut();
			
			// The coroutines are started by name so that they can be stopped by name; this cancels
			// a resume still waiting out its 1.5 s.
			StopCoroutine("WaitForFullPauseBeforeOnPause");
			StopCoroutine("WaitForThreadPriorityBeforeResuming");
			
			_gamePauser.Pause();
			Events.instance.Raise( new GamePauseEvent() );
			
			StartCoroutine("WaitForFullPauseBeforeOnPause");
		}
		
		IEnumerator WaitForFullPauseBeforeOnPause()
		{
			// Timeline: 0.15 s after the press OnPause fires, and at 1.0 s isPausing clears and
			// the button is disabled.
			yield return StartCoroutine( CoroutineUtil.WaitForRealSeconds(0.15f) );
			OnPause();
			yield return StartCoroutine( CoroutineUtil.WaitForRealSeconds(0.85f) );
			
			isPausing = false;
			
			DisablePauseButton();
		}
		
		private void Resume()
		{
			// Resume is refused during the first second of a pause, while isPausing is still true.
			if(!isPaused || isPausing) return; 

			StopCoroutine("WaitForThreadPriorityBeforeResuming");
			StopCoroutine("WaitForFullPauseBeforeOnPause");
			OnResume();
			// Pressing pause again during the 1.5 s wait calls Resume again, which restarts the
			// wait and fires OnResume again.
			StartCoroutine("WaitForThreadPriorityBeforeResuming");
		}
		
		IEnumerator WaitForThreadPriorityBeforeResuming()
		{
			yield return StartCoroutine( CoroutineUtil.WaitForRealSeconds(1.5f) );

			_gamePauser.Resume(); 
			Events.instance.Raise( new GameResumeEvent() );
			
			if(ShouldEnablePauseButton())
			{
				EnablePauseButton();
			}
			
			// isPaused clears only after the game has resumed and the mobile button is back.
			isPaused = false;
		}
		
		private void OnResumeMenuButtonPress(ResumeEvent e)
		{
			Resume();
		}

		private void OnDestroy()
		{
			Events.instance.RemoveListener<ResumeEvent>( OnResumeMenuButtonPress );
			isPaused = false;
			isPausing = false;
		}

		public void Enable()
		{
			_listenForPauseButton = true;
			
			if(ShouldEnablePauseButton())
			{
				EnablePauseButton();
			}
		}

		bool ShouldEnablePauseButton()
		{
			// The on-screen pause button is used only when GameSettings reports a mobile platform.
			return Singleton<GameSettings>.Instance.IsMobile();
		}
		
		void EnablePauseButton()
		{
			_pauseButton.gameObject.SetActive(true);
			_pauseButton.AnimateIn();
			// The handler added here is removed in DisablePauseButton, so enabling and disabling
			// in pairs keeps it to a single subscription.
			_pauseButton.OnPressed += OnPauseButton;
		}
		
		private void OnPauseButton(MenuButton b)
		{
			Pause();
		}
		
		public void Disable()
		{
			_listenForPauseButton = false;
			
			DisablePauseButton();
		}
		
		void DisablePauseButton()
		{
			_pauseButton.Disable();
			_pauseButton.gameObject.SetActive(false);
			_pauseButton.OnPressed -= OnPauseButton;
		}
	}
}
