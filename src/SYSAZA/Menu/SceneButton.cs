/*
 * Scene-selection button that shows a scene's image and title and stores a scene index. A press,
 * by pointer or by the Confirm nav button while selected and interactable, first raises
 * OnSceneButtonSelect and then runs the base press. ResizeForMobile resizes and moves it for the
 * mobile layout.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using DG.Tweening;
using Holoville.HOTween;
using Holoville.HOTween.Core;

namespace SYSAZA.Menu
{
	public class SceneButton : MenuButton
	{
		public event SceneDelegate OnSceneButtonSelect;
		public delegate void SceneDelegate(int index);

		Image _sceneImage;
		TextMeshProUGUI _sceneTitle;
		int _sceneIndex;

		public SceneButton() {}

		protected override void CacheComponents ()
		{
			base.CacheComponents();
			_sceneImage = gameObject.GetComponent<Image>();
			_sceneTitle = GetComponentInChildren<TextMeshProUGUI>();
		}

		public override void Press ()
		{
			// Listeners get the stored index plus one, so a button set to index 2 reports 3.
			if(OnSceneButtonSelect != null)
			{ OnSceneButtonSelect(_sceneIndex + 1); }

			base.Press();
		}

		protected override void OnNavButton (MenuNavButtonEvent e)
		{
			if(!interactable || !IsSelected() || e.button != NavButton.Confirm){ return; }
			Press();
		}

		public void SetSceneTitle(string t)
		{
			_sceneTitle.text = t;
		}

		public void SetSceneSprite(Sprite i)
		{
			_sceneImage.sprite = i;
		}

		public void SetSceneIndex(int i)
		{
			_sceneIndex = i;
		}

		public int GetSceneIndex()
		{
			return _sceneIndex;
		}

		public void ResizeForMobile()
		{
			// Caches its components itself so _sceneTitle is assigned before its font size is set.
			CacheComponents();
			RectTransform rectTrans = gameObject.GetComponent<RectTransform>();
			rectTrans.sizeDelta = new Vector2(460f, 260f);
			_sceneTitle.fontSize = 40f;
			RepositionForMobile(rectTrans);
		}

		private void RepositionForMobile(RectTransform rectTrans)
		{
			// Buttons move up 150 units, except one named MiddleScene, which moves 250; a middle
			// button at y -100 ends at 150.
			float yOffset = 150f;
			if(gameObject.name == "MiddleScene")
			{ yOffset = 250f; }

			Vector3 position = rectTrans.anchoredPosition3D;
			rectTrans.anchoredPosition3D = new Vector3(position.x, position.y + yOffset, position.z);
		}
	}
}
