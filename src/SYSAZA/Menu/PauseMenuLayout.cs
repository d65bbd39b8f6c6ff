/*
 * Listens for screen size changes from the CanvasScalerPlus found on this object or a parent,
 * subscribing in Start and unsubscribing in OnDestroy; the handler only logs.
 */
using UnityEngine;
using DG.Tweening;

namespace SYSAZA.Menu {
public class PauseMenuLayout : MonoBehaviour
{
	public GameObject pauseTitle;
	public GameObject buttonGroup;

	private CanvasScalerPlus _canvasScaler;

	private void Start()
	{
		_canvasScaler = GetComponentInParent<CanvasScalerPlus>();
		_canvasScaler.OnScreenSizeChange += OnScreenSizeChange;
	}

	private void OnScreenSizeChange(int width, int height)
	{
		Debug.Log("on dimension change");
	}

	private void UpdateTitle()
	{
		
	}

	private void UpdateButtons()
	{

	}

	private void OnDestroy()
	{
		_canvasScaler.OnScreenSizeChange -= OnScreenSizeChange;
	}
}
}
