/*
 * Menu button whose look is driven by its Animator. AnimateIn makes its Image transparent white,
 * sets the normal flag and enables the button, while AnimateOut clears the normal flag and sets
 * the disabled one.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using DG.Tweening;
using Holoville.HOTween;
using Holoville.HOTween.Core;

namespace SYSAZA.Menu
{
	public class PauseButton : MenuButton
	{
		Image _image;

		public PauseButton() {}

		protected override void OnAwake ()
		{
			_image = gameObject.GetComponent<Image>();
		}

		public void AnimateIn()
		{
			_image.color = new Color(1f, 1f, 1f, 0f);
			_animator.SetBool(_animNormal, true);
			Enable();
		}	

		public void AnimateOut()
		{
			Debug.Log("animating out");
			_animator.SetBool(_animNormal, false);
			_animator.SetBool(_animDisabled, true);
		}
	}
}
