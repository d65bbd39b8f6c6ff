/*
 * A page selector for the scene list: left and right arrow buttons step through pages, and a label
 * shows the range of scenes on the current page, such as "4-6". SetScenesVisible must run before
 * paging, because it sets the page count and page size. Each SetPage clamps the page, shows or
 * hides the arrows, updates the label and raises OnPageChange. Selection is forwarded to both
 * arrows. ResizeForMobile scales the text and arrows and shifts the layout.
 */
using UnityEngine;
using UnityEngine.UI;
using EventSystems = UnityEngine.EventSystems;
using System.Collections.Generic;
using System.Collections;
using TMPro;

namespace SYSAZA.Menu
{
	public class ScenePagesNav : MenuButton
	{
	    public delegate void NavDelegate(int page);
		public event NavDelegate OnPageChange;
		
		private const float _listenerDelay = 0.05f;
		
		private Button _rightArrow;
		private Button _leftArrow;
		private TextMeshProUGUI _pageText;
		private int _currentPage;
		private int _totalPages;
		private int _totalScenes;
		private int _scenesVisible;
		private bool _listeningForEvents = false;
		private bool _isPointerOverButton = false;
		
		protected override void Start()
		{
			SetPage(0);
		}
		
		protected override void CacheComponents()
		{
			base.CacheComponents();
			
			_pageText = gameObject.GetComponentInChildren<TextMeshProUGUI>();
			Button[] buttons = gameObject.GetComponentsInChildren<Button>();
			
			foreach(Button b in buttons)
			{
				// The arrows are found by exact child object names.
				if(b.gameObject.name == "Left Arrow")
				{
					_leftArrow = b;
				}
				else if(b.gameObject.name == "Right Arrow")
				{
					_rightArrow = b;
				}
			}
			
		}
		
		protected override void AddListeners()
		{
			base.AddListeners();
			_rightArrow.onClick.AddListener( PageRight );
			_leftArrow.onClick.AddListener( PageLeft );
		}
		
		protected override void SelectedEvent()
		{
			base.SelectedEvent();
			// Restarting by name means that repeated selections reset the 0.05 s delay before
			// _listeningForEvents becomes true.
			StopCoroutine("ListenerDelay");
			StartCoroutine("ListenerDelay");
		}
		
		protected override void DeselectedEvent()
		{
			_listeningForEvents = false;
			base.DeselectedEvent();
		}
		
		IEnumerator ListenerDelay()
		{
			yield return new WaitForSeconds(_listenerDelay);
			_listeningForEvents = true;
		}
		
		public void SetScenesVisible(int numShowing, int total)
		{
			// _totalPages holds the last page index. With 3 shown out of 7, 7/3 - 1 = 1.33, which
			// rounds up to 2, so there are pages 0 to 2; with 3 out of 6 it is exactly 1, giving
			// pages 0 and 1.
			_totalPages = Mathf.CeilToInt((float)total / (float)numShowing - 1);
			
			_scenesVisible = numShowing;
			_totalScenes = total;
		}
		
		public override void OnSelect(EventSystems.BaseEventData e)
		{
			base.OnSelect(e);
			_leftArrow.OnSelect(e);
			_rightArrow.OnSelect(e);
		}
		
		public override void OnDeselect(EventSystems.BaseEventData e)
		{
			if(_isPointerOverButton) return; // If this object is the selected object, don't deselect
			
			base.OnDeselect(e);
			_leftArrow.OnDeselect(e);
			_rightArrow.OnDeselect(e);
		}
		
		public override void OnPointerEnter(EventSystems.PointerEventData e)
		{
			_isPointerOverButton = true;
			base.OnPointerEnter(e);
		}
		
		public override void OnPointerExit(EventSystems.PointerEventData e)
		{
			_isPointerOverButton = false;
			base.OnPointerExit(e);
		}

		public void SetPage(int p)
		{
			// Requests past either end are clamped, and OnPageChange still fires with the
			// unchanged page.
			_currentPage = Mathf.Clamp(p, 0, _totalPages);
			UpdateArrows();
			UpdatePageText();
			
			if(OnPageChange != null)
			{
				OnPageChange(_currentPage);
			}
		}
		
		public void PageRight()
		{
			SetPage ( _currentPage + 1 );
		}
		
		public void PageLeft()
		{
			SetPage ( _currentPage - 1 );
		}
		
		private void UpdateArrows()
		{
			// The left arrow is hidden on page 0 and the right arrow on the last page; when there
			// is only one page, both are hidden.
			if(_currentPage == 0)
			{
				DisableArrowButton(_leftArrow);
				if(_totalPages > 0)
				{
					EnableArrowButton(_rightArrow);
				}
				else
				{
					DisableArrowButton(_rightArrow);
				}
			}
			else if(_currentPage < _totalPages)
			{
				EnableArrowButton(_leftArrow);
				EnableArrowButton(_rightArrow);
			}
			else
			{
				DisableArrowButton(_rightArrow);
				EnableArrowButton(_leftArrow);
			}
		}
		
		void DisableArrowButton(Button b)
		{
			b.interactable = false;
			// Hiding the image as well as blocking clicks makes an unusable arrow disappear
			// instead of just greying out.
			b.image.enabled = false;
		}
		
		void EnableArrowButton(Button b)
		{
			b.interactable = true;
			b.image.enabled = true;
			b.image.color = Color.white;
		}
		
		void UpdatePageText()
		{
			// Example: page 2, 3 per page, 7 scenes gives start 6, first 7 and last 9, which is
			// capped to 7, so the label reads "7-7".
			int startNum = _currentPage * _scenesVisible;
			int firstNum = startNum + 1;
			int lastNum = startNum + _scenesVisible;
			
			if(lastNum > _totalScenes)
			{
				lastNum = _totalScenes;
			}
			
			_pageText.text = firstNum + "-" + lastNum;
		}
		
		protected override void RemoveListeners()
		{
			base.RemoveListeners();
			_rightArrow.onClick.RemoveListener( PageRight );
			_leftArrow.onClick.RemoveListener( PageLeft );
		}
		
		public void ResizeForMobile()
		{
			// The arrows and text are cached again so that this can run before the usual caching;
			// scaling multiplies the current sizes, so each extra call enlarges them again.
			CacheComponents();
			
			// local scale
			float scale = 1.6f;
			
			// adjust pagetext gameobject
			AdjustPageTextForMobile( scale );
			
			// resize arrows
			ResizeArrow(_leftArrow, scale);
			ResizeArrow(_rightArrow, scale);
			// Absolute x positions are used here, so the left arrow and the page text land at
			// fixed offsets whatever their earlier x was.
			RepositionLeftArrow();
			
			RepositionForMobile();
		}
		
		void AdjustPageTextForMobile(float scale)
		{
			// increase font size
			_pageText.fontSize *= scale;
			
			// move pagetext gameobject closer to middle of arrows
			RectTransform pageTextrect = _pageText.GetComponent<RectTransform>();
			Vector3 moveAmount = pageTextrect.anchoredPosition3D;
			// Only x is replaced; y and z keep their current anchored values.
			pageTextrect.anchoredPosition3D = new Vector3( -28, moveAmount.y, moveAmount.z);
		}
		
		void ResizeArrow(Button button, float scale)
		{
			RectTransform buttonrect = button.GetComponent<RectTransform>();
			Vector2 originalbuildsize = buttonrect.sizeDelta;
			// Both dimensions scale by the same factor, so a 40x40 arrow becomes 64x64 at 1.6.
			buttonrect.sizeDelta = new Vector2(originalbuildsize.x * scale, originalbuildsize.y * scale);
		}
		
		void RepositionForMobile()
		{
			// move entire container up a bit
			RectTransform rect = gameObject.GetComponent<RectTransform>();
			Vector3 moveAmount = rect.anchoredPosition3D;
			// Raises the whole selector by 30 units relative to its anchors.
			rect.anchoredPosition3D = new Vector3(moveAmount.x, moveAmount.y + 30, moveAmount.z);
		}
		
		void RepositionLeftArrow()
		{
			RectTransform leftrect = _leftArrow.GetComponent<RectTransform>();
			Vector3 leftmoveAmount = leftrect.anchoredPosition3D;
			leftrect.anchoredPosition3D = new Vector3(-46, leftmoveAmount.y, leftmoveAmount.z);
			
		}
	}
}
