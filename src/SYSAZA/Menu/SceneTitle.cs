/*
 * Full-screen title overlay made of a dimmer Image and a title text, faded with HOTween. Every
 * fade uses the id "titleTween" and ignores time scale, so it still advances when Time.timeScale
 * is zero. Each show or hide first kills any earlier tween with that id. Showing sets the text and
 * then fades the dimmer, the text, or both in; hiding fades the dimmer out over 3 seconds, then
 * the text over 3 more, then deactivates both.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Holoville.HOTween;
using Holoville.HOTween.Core;

namespace SYSAZA.Menu
{
	public class SceneTitle : MonoBehaviour
	{
		CanvasGroup _canvasGroup;
		TextMeshProUGUI _title;
		Image _dimmer;
		bool _isOpen;

		public SceneTitle ()
		{
		}

		private void Awake()
		{
			CacheComponents();
			SetTvSafePosition();
		}

		private void SetTvSafePosition()
		{
		}

		private void CacheComponents()
		{
			_dimmer = GetDimmer();
			_canvasGroup = GetComponent<CanvasGroup>();
			_title = transform.FindChild("Panel/Title").GetComponent<TextMeshProUGUI>();
		}

		private Image GetDimmer()
		{
			// Includes inactive children because Disable may have turned the dimmer off; returns
			// null when no child has that name.
			Image[] images = gameObject.GetComponentsInChildren<Image>(true);
			for(var i = 0; i < images.Length; i ++)
			{
				if(images[i].gameObject.name == "Scene Title Dimmer")
				{ return images[i]; }
			}

			return null;
		}

		/// <summary>
		/// Reports whether the GameObject itself is active, not the _isOpen flag.
		/// </summary>
		public bool isOpen
		{
			get{
				return gameObject.activeSelf;
			}
		}

		public void Open()
		{
			if(_isOpen)
			{ gameObject.SetActive(true); }
			else
			{
				_isOpen = true;
				gameObject.SetActive(true);
			}
		}

		public void Close()
		{
			if(!_isOpen)
			{ gameObject.SetActive(false); }
			else
			{
				_isOpen = false;

				gameObject.SetActive(false);
			}
		}

		public void HideSceneTitle()
		{
			HOTween.Kill("titleTween");
			Enable();

			HOTween.To(	_dimmer, 
						3f, 
						new TweenParms()
						.Prop("color", Color.clear)
						.Id("titleTween")
						.Ease(EaseType.EaseInOutSine)
						.OnComplete(FadeOutSceneTitleText)
						.UpdateType(UpdateType.TimeScaleIndependentUpdate)
			);
		}

		private void FadeOutSceneTitleText()
		{
			HOTween.To(	_title, 
						3f, 
						new TweenParms()
						.Prop("color", Color.clear)
						.Id("titleTween")
						.Ease(EaseType.EaseInOutSine)
						.OnComplete(Disable)
						.UpdateType(UpdateType.TimeScaleIndependentUpdate)
			);
		}

		/// <summary>
		/// The dimmer fades from clear to black over 3 seconds, then the title fades in over 1
		/// second.
		/// </summary>
		public void ShowLoading(string txt)
		{
			PrepareToShowTitle(txt);
			Enable();
			FadeDimmerToBlack();
		}

		private void FadeDimmerToBlack()
		{
			HOTween.To(	_dimmer, 
						3f, 
						new TweenParms()
						.Prop("color", Color.black)
						.Id("titleTween")
						.Ease(EaseType.EaseInOutSine)
						.OnComplete(FadeInSceneTitleText)
						.UpdateType(UpdateType.TimeScaleIndependentUpdate)
			);
		}

		/// <summary>
		/// Skips the dimmer fade: it turns black at once and only the text fades in.
		/// </summary>
		public void ShowSceneTitle(string txt)
		{
			PrepareToShowTitle(txt);
			_dimmer.color = Color.black;
			Enable();
			FadeInSceneTitleText();
		}

		/// <summary>
		/// Killing by id before resetting the colors keeps a running fade from overwriting the new
		/// clear values.
		/// </summary>
		private void PrepareToShowTitle(string txt)
		{
			_isOpen = true;
			gameObject.SetActive(true);

			GetComponent<CanvasGroup>().alpha = 1f;
			HOTween.Kill("titleTween");

			_title.text = txt;
			_title.color = Color.clear;
			_dimmer.color = Color.clear;
		}

		/// <summary>
		/// The dimmer stays hidden, so only the text fades in over whatever is behind it.
		/// </summary>
		public void ShowMainTitle(string txt)
		{
			PrepareToShowTitle(txt);
			_title.gameObject.SetActive(true);
			_dimmer.gameObject.SetActive(false);

			FadeInSceneTitleText();
		}

		private void FadeInSceneTitleText()
		{
			HOTween.To(	_title, 
						1f,
						new TweenParms()
						.Prop("color", Color.white)
						.Id("titleTween")
						.Ease(EaseType.EaseInOutSine)
						.UpdateType(UpdateType.TimeScaleIndependentUpdate)
			);
		}

		// tween helpers

		public void Enable()
		{
			_title.gameObject.SetActive(true);
			_dimmer.gameObject.SetActive(true);
		}

		public void Disable()
		{
			if(_title != null)
			{ _title.gameObject.SetActive(false); }
			if(_dimmer != null)
			{ _dimmer.gameObject.SetActive(false); }
		}

		public void DisableInteractions()
		{
			_canvasGroup.blocksRaycasts = false;
			_canvasGroup.interactable = false;
		}

		public void EnableInteractions()
		{
			_canvasGroup.blocksRaycasts = true;
			_canvasGroup.interactable = true;
		}
	}
}
