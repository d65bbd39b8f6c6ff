/*
 * On mobile, collects the child touch controls, hides them until EnableControls is called, hides
 * them again on every game pause, and shows them on resume only if they had been enabled before.
 * On other platforms the whole object is switched off. The pause and resume listeners are added in
 * Init and removed when the object is destroyed.
 */
using System.Xml.Serialization;
using InControl;
using SYSAZA.Menu;
using UnityEngine;

public class PlatformerTouchControls : MonoBehaviour
{
	TouchControl[] _controls;
	bool _wasEnabled;
	
	void Start()
	{
		if (Singleton<GameSettings>.Instance.IsMobile()) 
		{
			Init();
		} 
		else 
		{
			gameObject.SetActive(false);
		}
	}
	
	void Init()
	{
		AddEventListeners();
		_controls = gameObject.GetComponentsInChildren<TouchControl>();
		DisableControls();
	}

	void AddEventListeners()
	{
	 	Events.instance.AddListener<GamePauseEvent>(OnGamePause);
		Events.instance.AddListener<GameResumeEvent>(OnGameResume);
	}
	
 	void OnGamePause(GamePauseEvent e) { DisableControls(); }
	/// <summary>
	/// _wasEnabled is only ever set to true, so after the first EnableControls every resume shows
	/// the controls again.
	/// </summary>
	void OnGameResume(GameResumeEvent e) { if(_wasEnabled) EnableControls(); }

	void DisableControls()
	{
		for (int i = 0; i < _controls.Length; i++)
		{
			_controls[i].gameObject.SetActive(false);
		}
	}
	
	public void EnableControls()
	{
		_wasEnabled = true;
		
		for (int i = 0; i < _controls.Length; i++)
		{
			_controls[i].gameObject.SetActive(true);
		}
	}

	void OnDestroy()
	{
		RemoveEventListeners();
	}
	
	void RemoveEventListeners()
	{
		Events.instance.RemoveListener<GamePauseEvent>(OnGamePause);
		Events.instance.RemoveListener<GameResumeEvent>(OnGameResume);
	}
}
