/*
 * Turns on the subtitle handle that matches each clip played by name through this object's
 * ManagedSound. At Start it maps every handle with a watched clip name to its GameObject and
 * deactivates them. Each play event then activates the matching object and deactivates the one
 * shown before. Awake needs a ManagedSound on the same object.
 */
using UnityEngine;
using System.Collections.Generic;

public class DialogueTextManager : MonoBehaviour
{	
	Dictionary<string, GameObject> _dialogueDict;
	
	private ManagedSound _managedSound;
	private GameObject _curSoundObject;
	
	private void Awake()
	{
		AddManagedSoundDelegate ();
	}
	
	private void AddManagedSoundDelegate()
	{
		_managedSound = gameObject.GetComponent<ManagedSound> ();
        _managedSound.OnPlayByClipName += OnPlayByClipNameEvent;
	}
	
	private void Start()
	{
		SetupDictionary();
	}
	
	private void SetupDictionary()
	{
		// FindObjectsOfType returns only active objects, so handles must be active when Start runs
		// to be registered.
		DialogueTextCreatorHandle[] objs = FindObjectsOfType<DialogueTextCreatorHandle>();
		
		_dialogueDict = new Dictionary<string, GameObject>();
		
		foreach(DialogueTextCreatorHandle dtch in objs)
		{
			if(dtch.clipWatchName != string.Empty)
			{
				// The indexer overwrites, so with duplicate watched names the last handle found
				// wins.
				_dialogueDict[dtch.clipWatchName] = dtch.gameObject;
				dtch.gameObject.SetActive(false);
			}
		}
	}
	
	private void OnPlayByClipNameEvent(string clipName)
	{
		GameObject go;
		
		// An unknown clip name leaves the current subtitle object as it is.
		if(_dialogueDict.TryGetValue(clipName, out go))
		{
			if(_curSoundObject != null && _curSoundObject != go) _curSoundObject.SetActive(false);
			
			_curSoundObject = go;
			_curSoundObject.SetActive(true);
		}
	}
	
	private void OnDestroy()
	{
		RemoveManagedSoundDelegate ();
		_dialogueDict.Clear();
	}
	
	private void RemoveManagedSoundDelegate()
	{
		if(_managedSound != null)
		{
        	_managedSound.OnPlayByClipName -= OnPlayByClipNameEvent;
		}
	}
}
