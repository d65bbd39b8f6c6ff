/*
 * Scene selection menu that shows the included scenes three at a time on fixed buttons named
 * TopScene, MiddleScene and BottomScene. ScenePagesNav picks the page, and its OnPageChange
 * refills the buttons through UpdateScenes. Left and right navigation pages unless Back is
 * selected, Cancel acts as Back, and choosing a scene unhooks input, raises LoadLevelEvent and
 * closes the menu. The Awake setup order matters, because the pager needs the scene count and the
 * listeners need the buttons.
 */
using UnityEngine;
using System.Collections.Generic;

namespace SYSAZA.Menu
{
	public class SceneSelectionMenu : Menu
	{
		protected SceneButton[] _sceneButtons;
		protected SceneData[] _scenes;
		protected List<SceneData> _includedScenes;
		protected ScenePagesNav _pagesNav;
		protected MenuButton _backButton;
		protected bool _isListeningForEvents;
		protected int _numScenesShowing = 3;
		
		/// <summary>
		/// The scene list and buttons must exist before SetupPagesNav and AddListeners, which read
		/// _includedScenes.Count and _sceneButtons.
		/// </summary>
		protected override void OnAwake()
		{
			GetSceneList();
			DetermineIncludedScenes();
			SetSceneButtons();
			SetupPagesNav();
			AddListeners();
			SetupBackButton();
		}

		private void GetSceneList()
		{
			SceneList sceneList = gameObject.GetComponent<SceneList>();
			_scenes = sceneList.scenes;
		}

		public bool HasScenes()
		{
			return _includedScenes.Count > 0;
		}
		
		private void DetermineIncludedScenes()
		{
			_includedScenes = new List<SceneData>();
			// Every scene in the list is included, whatever its included flag says.
			IncludeAllScenes();
		}
		
		private void IncludeAllScenes()
		{
			for(int i = 0; i < _scenes.Length; i++)
			{
				_includedScenes.Add ( _scenes[i] );
			}
		}
		
		private void IncludeScenesSelectively()
		{
			for(int i = 0; i < _scenes.Length; i++)
			{
				if(_scenes[i].included)
				{
					_includedScenes.Add ( _scenes[i] );
				}
			}
		}
		
		protected virtual void SetSceneButtons()
		{
			_sceneButtons =  new SceneButton[]{ (SceneButton)GetButtonByName("TopScene"), 
												(SceneButton)GetButtonByName("MiddleScene"), 
												(SceneButton)GetButtonByName("BottomScene") };
		}
		
		protected virtual void SetupPagesNav()
		{
			_pagesNav = gameObject.GetComponentInChildren<ScenePagesNav>();
			// The pager needs the final count to work out its last page, so the scene list must be
			// complete first.
			_pagesNav.SetScenesVisible (_numScenesShowing, _includedScenes.Count);		
			_pagesNav.OnPageChange += UpdateScenes;	
		}
		
		private void AddListeners()
		{
			Events.instance.AddListener<MenuNavButtonEvent>( OnBackButtonEvent );
			Events.instance.AddListener<MenuNavDirectionEvent>( OnNavDirectionEvent );
			
			for(int i = 0; i < _sceneButtons.Length; i++)
			{
				_sceneButtons[i].OnSceneButtonSelect += SelectScene;
			}
		}
		
		private void SetupBackButton()
		{
			_backButton = GetButtonByName( "Back" );
			_backButton.OnPressed += OnBackButton;
		}
		
		private void OnBackButtonEvent(MenuNavButtonEvent e)
		{
			// Cancel takes the same path as pressing Back, but only while the menu is open.
			if(_isListeningForEvents && e.button == NavButton.Cancel)
			{
				OnBackButton(_backButton);
			}
		}
		
		private void OnNavDirectionEvent(MenuNavDirectionEvent e)
		{
			// Left and right page through scenes only when Back is not the selected button.
			if(_isListeningForEvents && NotBackButtonSelected())
			{
				if(e.direction == NavDirection.Right)
				{
					_pagesNav.PageRight();
				}
				else if(e.direction == NavDirection.Left)
				{
					_pagesNav.PageLeft();
				}
			}
		}
		
		private bool NotBackButtonSelected()
		{
			return _backButton.IsSelected() == false;
		}

		private void OnBackButton(MenuButton b)
		{
			DisableInteractions();
			Menu.GoToPreviousMenu();
		}
		
		private void Start()
		{
			UpdateScenes(0); // call here so other systems can fully initialize in Awake()
		}
		
		protected void UpdateScenes(int page)
		{
			// Example: page 1 with 3 showing gives start 3, so the buttons show scenes 3, 4 and 5,
			// and any index at or past the count hides its button.
			int startNum = page * _numScenesShowing;
			
			for(int i = 0; i < _sceneButtons.Length; i++)
			{
				int levelNum = startNum + i;
				
				if(IsInRange(levelNum))
				{
					SetSceneButtonInfo(_sceneButtons[i], levelNum);
				}
				else
				{
					if(_sceneButtons[i].IsSelected())
					{
						// Before a selected button is hidden, selection moves to the last visible
						// button. With 7 scenes on page 2, 7 - 6 - 1 = 0 selects the top button.
						TransferHighlightedState(_includedScenes.Count - startNum - 1);
					}
					
					HideSceneButton(_sceneButtons[i]);
				}
			}
		}
		
		private void TransferHighlightedState(int i)
		{
			_nav.SelectMenuButton(_sceneButtons[i]);
		}
		
		private bool IsInRange(int i)
		{
			return i < _includedScenes.Count;
		}
		
		private void SetSceneButtonInfo(SceneButton button, int index)
		{
			button.gameObject.SetActive(true);
			button.SetSceneIndex(index);
			
			if(_includedScenes.Count > 0)
			{
				button.SetSceneTitle(_includedScenes[index].title);
				button.SetSceneSprite(_includedScenes[index].thumbnail);
			}
		}

		private void HideSceneButton(SceneButton button)
		{
			button.gameObject.SetActive(false);
		}
		
		public override void Open()
		{
			base.Open();
			// Back is selected first on each open, and navigation events are accepted only after
			// Open.
			_nav.SelectMenuButton(_backButton);
			_isListeningForEvents = true;
		}

		public override void Close()
		{
			_isListeningForEvents = false;
			base.Close();
		}
		
		public bool HasNextScene()
		{
			return Application.loadedLevel < _includedScenes.Count;
		}
		
		public void SelectScene(int sceneNum)
		{
			DisableButtons();
			DisableInteractions();

			// Listeners are removed before the load event is raised, so further input cannot
			// trigger a second load.
			Events.instance.Raise( new LoadLevelEvent(sceneNum) );
			Close();
		}
		
		public string GetSceneTitle(int sceneNum)
		{
			// sceneNum is 1-based, so 1 maps to list entry 0; anything outside the list returns an
			// empty string.
			int arrayNum = sceneNum - 1;
			
			if(arrayNum < _includedScenes.Count && arrayNum >= 0)
			{
				return _includedScenes[arrayNum].titleFull;
			}
			
			return string.Empty;
		}
		
		private void DisableButtons()
		{
			RemoveListeners();
		}
		
		protected override void OnDestroy()
		{
			RemoveListeners();
			RemoveBackButtonListener();
			
			_includedScenes.Clear();
			base.OnDestroy();
		}
		
		private void RemoveListeners()
		{
			Events.instance.RemoveListener<MenuNavButtonEvent>( OnBackButtonEvent );
			Events.instance.RemoveListener<MenuNavDirectionEvent>( OnNavDirectionEvent );
			
			for(int i = 0; i < _sceneButtons.Length; i++)
			{
				_sceneButtons[i].OnSceneButtonSelect -= SelectScene;
			}
		}
		
		private void RemoveBackButtonListener()
		{
			_backButton.OnPressed -= OnBackButton;
		}
	}
}
