/*
 * Shows timed subtitle lines in step with audio. Each frame it takes a playback time, either from
 * source, from the first playing entry in sources, or from an internal clock started by
 * PlayNoSource. It then activates the line whose start and end window contains that time. Reaching
 * a new line raises DialogueTextEvent and may run that line's cutscene. When the time passes the
 * last line's end, or a source stops and rewinds, it hides all lines, resets currentLineNumber and
 * raises DialogueTextCompleteEvent. Game pause and resume events freeze the per-frame work.
 */
using UnityEngine;
using System.Collections.Generic;
using SYSAZA.Menu;

[System.Serializable]
[ExecuteInEditMode]
public class DialogueTextCreatorHandle : MonoBehaviour
{	
	[SerializeField][HideInInspector]
	public string clipName;
	[SerializeField][HideInInspector]
	public Texture2D waveformPreview;
	[SerializeField][HideInInspector]
	public float clipLength;
	
	public bool hideOnAwake;
	
	/// <summary>
	/// Index of the furthest line reached in this run, or -1 before any; it only grows during a
	/// run, so each line's event fires once.
	/// </summary>
	public int currentLineNumber{ get; private set; }
	
	public AudioSource source;
	public AudioSource[] sources;
	public AudioClip clip;
	
	[HideInInspector][SerializeField]public string clipPath;
	[HideInInspector][SerializeField]public int numberOfLines;
	
	/// <summary>
	/// Set in Awake to the largest endTime among the lines; time at or beyond it counts as the end
	/// of the dialogue.
	/// </summary>
	public float lastLineEndTime;
	public List<DialogueTextCreatorLine> lines = new List<DialogueTextCreatorLine>();
	
	/// <summary>
	/// When not empty, lines show only while a source plays a clip of this name, and any other
	/// playing clip hides them.
	/// </summary>
	public string clipWatchName = string.Empty;
	
	[HideInInspector]
	[SerializeField]
	public string pathToSaveClip = "Assets/";
	[HideInInspector]
	[SerializeField]
	public bool clipTextIs2D = true;

	public bool refresh;
	public float _dialogueTime;
	public float noSourceLength = 2f;

	/// <summary>
	/// Switches Update from reading an AudioSource to advancing _dialogueTime by frame time.
	/// </summary>
	private bool _isPlayingNoSource;
	
	private void Awake()
	{
		foreach(DialogueTextCreatorLine line in lines)
		{
			if(line != null)
			{
				line.textBeingEdited = false;
				if (hideOnAwake) line.gameObject.SetActive(false);
				
				if(line.endTime > lastLineEndTime) lastLineEndTime = line.endTime;
			}
		}
		currentLineNumber = -1;
		HideLines ();
		AddEventListeners();
	}
	
	private void AddEventListeners()
	{
		Events.instance.AddListener<GamePauseEvent> (OnGamePause);
		Events.instance.AddListener<GameResumeEvent> (OnGameResume);
	}
	
	private bool _isGamePaused;
	
	private void OnGamePause(GamePauseEvent e)
	{
		_isGamePaused = true;
	}
	
	private void OnGameResume(GameResumeEvent e)
	{
		_isGamePaused = false;
	}
	
	public void PlayNoSource()
	{
		_isPlayingNoSource = true;
		_dialogueTime = 0f;
	}
	
	private void Update()
	{	
		// Also skips edit mode, since the class runs in the editor too.
		if(_isGamePaused || !Application.isPlaying) return;		
		if(_isPlayingNoSource)
		{
			UpdateDialogueTimeUsingDelta();
			// Marks playback as started so UpdateLineVisibility raises completion once the clock
			// passes lastLineEndTime.
			if(_dialogueTime < lastLineEndTime) _wasPlaying = true;
			UpdateLineVisibility();
		}
		else
		{
			// With neither a single source nor any entries in sources, the object logs an error
			// and disables itself.
			if(source == null && sources.Length == 0)
			{
				Debug.LogError("Missing Audio Source.", this);
				gameObject.SetActive(false);
				return;
			}
			
			if(source != null)
			{	
				_dialogueTime = source.time;
	
				if(source.isPlaying && source.clip != null && source.clip.name != clipWatchName && clipWatchName != string.Empty && clipWatchName != null)
				{
					HideLines();
				}
				else if(!source.isPlaying && _wasPlaying)
				{	
					UpdateLineVisibility();
					HideLines();
				}
				else if(source.isPlaying)
				{	
					_wasPlaying = true;
					UpdateLineVisibility();
				}
			}
			else
			{
				// Entries are checked in order, and the first playing one that passes the
				// clip-name check drives the lines and ends the loop.
				for(int i = 0; i < sources.Length; i++)
				{
					AudioSource s = sources[i];
					
					if(s.isPlaying)
					{
						_dialogueTime = s.time;
					}
					
					if(s.isPlaying && s.clip.name != clipWatchName && clipWatchName != string.Empty && clipWatchName != null)
					{
						HideLines();
					}	
					else if(!s.isPlaying && _wasPlaying)
					{	
						UpdateLineVisibility();
						HideLines();
					}
					else if(s.isPlaying)
					{	
						_wasPlaying = true;
						UpdateLineVisibility();
						break;
					}
				}
			}
		}		
	}
	
	private bool _lineShowing;
	
	private void UpdateDialogueTimeUsingDelta()
	{
		// Once past the last line's end with nothing showing, the clock stops, so it rests just
		// above lastLineEndTime.
		if(_dialogueTime > lastLineEndTime && !_lineShowing) return;
		
		_dialogueTime += Time.deltaTime;
	}
	
	/// <summary>
	/// Returns true when s has stopped after playing and i matches _wasPlayingI, or i is -1; a
	/// ManagedSound on s counts as finished only when it is not paused, and any stop while the game
	/// is paused counts as finished.
	/// </summary>
	private bool HasFinishedPlaying(AudioSource s, int i)
	{
		if(!s.isPlaying && _wasPlaying)
		{	
			if((_wasPlayingI > -1f && _wasPlayingI == i) || i == -1)
			{
				if(_isGamePaused) return true;
				
				ManagedSound ms = s.GetComponent<ManagedSound>();
				if(ms != null)
				{
					return !ms.isPaused;
				}
				return true;
			}
		}
		return false;
	}
	
	/// <summary>
	/// Hides the lines and raises completion, unless the game is paused.
	/// </summary>
	private void DisableFinished()
	{
		if(_isGamePaused) return;
		
		HideLines();
		Events.instance.Raise(new DialogueTextCompleteEvent(clipName));
	}
	
	private float _wasPlayingI = -1f;
	private bool _addedTempSource;
	private bool _wasPlaying;
	
	private void UpdateLineVisibility()
	{		
		if(_dialogueTime < lastLineEndTime)
		{
			for(int i = 0; i < lines.Count; i ++)
			{						
				DialogueTextCreatorLine l =	lines[i];
				
				if(l == null) continue;

				bool clipNameCorrect = false;
				
				// True if the main source's clip, or any clip in sources, has the watched name.
				if(source != null && source.clip != null && source.clip.name == clipWatchName)
				{
					clipNameCorrect = true;
				}
				else
				{
					foreach(AudioSource s in sources)
					{
						if(s.clip != null && s.clip.name == clipWatchName)
						{
							clipNameCorrect = true;
							break;
						}
					}
				}
				
				// Both bounds are exclusive: for a line from 1.0 to 3.0, times 1.0 and 3.0 hide it
				// and 1.5 shows it.
				if(_dialogueTime > l.startTime && _dialogueTime < l.endTime)
				{
					if(clipWatchName == string.Empty || clipNameCorrect)
					{						
						l.gameObject.SetActive(true);
						_lineShowing = true;
						
						// Lines.Count - 1 is passed as the last index, so listeners can tell how
						// far through the dialogue this line is.
						if(i > currentLineNumber) 
						{
							currentLineNumber = i;
																				
							Events.instance.Raise(new DialogueTextEvent(
								clipName, 
								currentLineNumber, 
								lines.Count - 1));
							
							if(lines[i].cutsceneOnComplete != null)
							{
								lines[i].cutsceneOnComplete.Interact();
							}
						}
						
						// Skips the deactivation below for the line that is showing.
						continue;
					}
				}
				
				l.gameObject.SetActive(false);				
			}
			
			if(source != null)
			{
				// Catches a source that stopped and rewound to 0 before the last line ended, and
				// treats it as complete.
				if(_wasPlaying && !source.isPlaying && _dialogueTime == 0f)
				{	
					_wasPlaying = false;
					currentLineNumber = -1;
					HideLines();
					Events.instance.Raise(new DialogueTextCompleteEvent(clipName));
				}
			}
			else if(sources.Length > 0)
			{
				for(int i = 0; i < sources.Length; i++)
				{
					AudioSource s = sources[i];
					
					if(_wasPlaying && !s.isPlaying && _dialogueTime == 0f)
					{	
						_wasPlaying = false;
						currentLineNumber = -1;
						HideLines();
						Events.instance.Raise(new DialogueTextCompleteEvent(clipName));
						break;
					}
				}
			}
		}
		else if(_wasPlaying)
		{
			_wasPlaying = false;
			currentLineNumber = -1;
			HideLines();
			Events.instance.Raise(new DialogueTextCompleteEvent(clipName));
		}
	}
	
	private void HideLines()
	{
		for(int i = 0; i < lines.Count; i ++)
		{
			if(lines[i] != null)
			{
				lines[i].gameObject.SetActive(false);
			}
		}
		// Clearing this lets the no-source clock stop once past the last line.
		_lineShowing = false;
	}
	
	
	private void OnDestroy()
	{
		// Drops the pause and resume listeners added in Awake.
		RemoveEventListeners ();
	}
	
	private void RemoveEventListeners()
	{
		Events.instance.RemoveListener<GamePauseEvent> (OnGamePause);
		Events.instance.RemoveListener<GameResumeEvent> (OnGameResume);
	}
}
