/*
 * Mobile scene selection showing two scenes per page. It hides the TopScene button, uses
 * MiddleScene and BottomScene resized for mobile, and sizes the page navigation for two visible
 * scenes out of all included ones.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using DG.Tweening;
using UnityEngine.UI;
using System.Xml.Serialization;
using TMPro;

namespace SYSAZA.Menu
{
	public class SceneSelectionMobileMenu : SceneSelectionMenu 
	{
		public SceneSelectionMobileMenu() : base() {}

		protected override void OnAwake ()
		{
			// Set before base.OnAwake so everything that runs inside it sees two scenes per page.
			_numScenesShowing = 2;
			base.OnAwake();
			AdjustFontSize();
		}

		private void AdjustFontSize()
		{
			Transform titleText = transform.GetChild(0).GetChild(0);
			MobileMenuSettings.SetFontSize(titleText.gameObject);
			MobileMenuSettings.SetFontSize(_backButton.gameObject);
			// Relies on _pagesNav, which SetupPagesNav assigns.
			_pagesNav.ResizeForMobile();
		}
		
		protected override void SetSceneButtons()
		{
			MenuButton topButton = GetButtonByName("TopScene");
			SceneButton middleButton = (SceneButton)GetButtonByName("MiddleScene");
			SceneButton bottomButton = (SceneButton)GetButtonByName("BottomScene");

			// get rid of top button
			topButton.gameObject.SetActive(false);
			_sceneButtons = new SceneButton[] {middleButton, bottomButton};
			
			// two scenes per page
			middleButton.ResizeForMobile();
			bottomButton.ResizeForMobile();
		}

		protected override void SetupPagesNav()
		{
			_pagesNav = gameObject.GetComponentInChildren<ScenePagesNav>();
			_pagesNav.SetScenesVisible(_numScenesShowing, _includedScenes.Count);
			// Page changes are routed to UpdateScenes.
			_pagesNav.OnPageChange += UpdateScenes;
		}
	}
}
