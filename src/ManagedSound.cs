using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>Plays sounds.</summary>
[RequireComponent (typeof (AudioSource))]
public class ManagedSound : MonoBehaviour
{

	public delegate void PlayByNameDelegate (string clipName);
	public event PlayByNameDelegate OnPlayByClipName;

	/// <summary>Collider functions </summary>
	public enum ColliderControl { OFF, PLAY_ONCE };

	/// <summary>Distance-related volume functions</summary>
	public enum DistanceControl { OFF, VOLUME, LOWPASS, HIGHPASS, LOW_AND_HIGH, ACTIVITY, ALL };

	/// <summary>Look-to-sound-related volume functions</summary>
	public enum LookControl { OFF, VOLUME, ACTIVITY, VOLUME_AND_ACTIVITY };

	/// <summary>Movement-related functions</summary>
	public enum MovementControl { OFF, ONCE_ON_PROXIMITY, REPEAT_ON_PROXIMITY, AUTO_CONTINUE, FULL_AUTO, EXTERNAL_CONTROL };

	/// <summary>Ways in which audio clips can be played in a playlist.</summary>
	public enum RepeatMode { NONE, STRAIGHT_PLAYLIST, RANDOM_NO_REPEAT, RANDOM_PLAY_ONCE, RANDOM_PLAYLIST };

	/// <summary>How to handle watchlisted sounds.</summary>
	public enum WatchListMode { OFF, WAIT_FOR_GAP };

	/// <summary>Path to the folder with audio clips.</summary>
	public string audioClipPath = "Sounds/Terminal/";
	/// <summary>Audio clips to use.</summary>
	public List<string> audioClipNames;
	private List<string> storedAudioClipNames;


	private const float _lowPassConst = 22000.0f;
	private const float _highPassConst = 600.0f;

	private List<AudioClip> audioClips;

	/// <summary>Load all audio clips at Start?</summary>
	public bool preloadClipsAtStart;
	private bool initialized;
	/// <summary>Load all audio clips from an Assetbundle at Start?  (Uses name of audioClipPath for the bundle's name.)  *UNITY EXPORT ONLY*</summary>
	public bool preloadClipsAtStartFromAssetBundle;
	
	/// <summary>Play the sound on start?  (Syncs with playOnAwake if a playlist exists.)  Not available for ScheduledSound.</summary>
	public bool playOnAwake = true;
	/// <summary>Play the sound on start in sync with others playing on start?</summary>
	public bool syncAwake;
	private bool _playOnAwake;

	/// <summary>Loop the current clip?</summary>
	public bool looped;
	/// <summary>Play the sound intermittently?</summary>
	public bool playAtIntervals = false;
	/// <summary>Instead of playing on awake, play the intervals functions. (Overrides playOnAwake.)</summary>
	public bool noPlayOnAwakeIntervals;
	/// <summary>Vary the interval between minIntervalTime and maxIntervalTime?</summary>
	public bool randomizeInterval;
	/// <summary>Seconds to wait before playing the sound again.  (Only used if randomizeInterval is false.)</summary>
	public float intervalTime = 5.0f;
	/// <summary>The minimum seconds to wait before playing the sound again.  (Only used if randomizeInterval is true.)</summary>
	public float minIntervalTime = 5.0f;
	/// <summary>The maximum seconds to wait before playing the sound again.  (Only used if randomizeInterval is true.)</summary>
	public float maxIntervalTime = 20.0f;
	/// <summary>The timer that counts down at run-time.</summary>
	public float intervalTimer;
	/// <summary>Start the playlist over when it is complete?</summary>
	public bool rptPlaylist = true;
	/// <summary>How to handle the repeat-play of listed audio clips.</summary>
	public RepeatMode repeatMode;
	/// <summary>A multiplier to the base volume of the AudioSource, so the base volume can still be adjusted by the inspector.</summary>
	public float externalVolumeFactor = 1.0f;
	/// <summary>The Cutscene to run when a playlist is complete.</summary>
	public AC.Cutscene cutsceneOnListComplete;
	private string previousSelClip = null;

	[HideInInspector] public AudioSource source;
	/// <summary>If true, the AudioSource will do two checks to alleviate phasing artifacts caused by multiple, near-concurrent instances of the sound object.</summary>
	public bool phasingPrevention;
	/// <summary>How the volume as well as high- and low-pass filters (if present) are adjusted by proximity to the camera.</summary>
	public DistanceControl distanceControl;
	/// <summary>Leave the AudioSource on when the camera is out of range.</summary>
	public bool keepSourceOn;
	/// <summary>Starting when the camera gets this close to the sound object and maxDistance away, the output volume is controlled by the distanceControl setting.</summary>
	public float minDistance = 5.0f;
	/// <summary>Starting when the camera gets this close to the sound object, the output volume is controlled by the distanceControl setting.</summary>
	public float maxDistance = 25.0f;
	private float distanceRange = 20.0f;

	/// <summary>How whether and how the direction the player is facing affects the sound.</summary>
	public LookControl lookControl;
	/// <summary>How strongly the look control has on the volume (1 = strongly, 0 = not at all).</summary>
	public float lookControlStrength = 0.5f;
	/// <summary>Whether the look control's volume is to be lower as the camera faces the sound object (true) or directly away from the sound object (false).</summary>
	public bool lookControlInvert;

	private AudioLowPassFilter lowPassFilter;
	private AudioHighPassFilter highPassFilter;

	/// <summary>Playback control when collided by or when an object enters a trigger.</summary>
	public ColliderControl colliderControl;
	/// <summary>GameObjects are listed here to control sounds on collision or entering a trigger zone.</summary>
	public List<GameObject> collideTriggerObjects;

	SoundUnloadManager unloadManager;
	bool waitingForClipReady = false;

	/// <summary>Sound(s) to follow based on the mode chosen; see the WatchListMode enum.</summary>
	public WatchListMode watchListMode;
	/// <summary>Sound(s to follow that this sound has been added to.</summary>
	public List<ManagedSound> watchList;


	/// <summary>How the sound relocates itself and repeats on movement and proximity. (Needs 2+ locations to cycle through.)</summary>
	public MovementControl movementControl;
	/// <summary>The possible locations to relocate the sound to. Needs 2+ locations for repeating functionality, or there will be no move without randomNextLocation being true.</summary>
	public Transform[] moveToLocations;
	private List<Vector3> possibleMoveToLocations;
	/// <summary>If true, the repeating functionality relocates the sound randomly from the list of possible locations.</summary>
	public bool randomNextLocation;
	/// <summary>When movement is chosen as AUTO or FULL_AUTO, the cycle doesn't stop when the ending location is reached. Note: If randomNextLocation is used as well, the sound will ping pong continuously.</summary>
	public bool repeatMovementCycle;
	/// <summary>How close the player must be to a sound before it will relocate.</summary>
	public float moveProximity = 5.0f;
	/// <summary>The time in seconds a movement takes to complete.</summary>
	public float travelTime = 4.0f;
	/// <summary>The time in seconds between each movement in an automatic movement cycle.</summary>
	public float repeatMovementWaitTime = 4.0f;
	private bool movementPossible;

	public List<string> movementClipNames;
	public bool loopMovementClip;

	private float startVolume = 1.0f;
	/// <summary>A var used to control a sound's volume independent of the AudioSource's output volume.</summary>
	public float fadeVolumeFactor = 1.0f;
	private bool fadingIn;
	private bool fadingOut;
	private float startPitch = 1.0f;
	private bool fadingPitch = false;
	/// <summary>The local position to take after parenting to parentObject on Awake.</summary>
	public UnityEngine.Vector3 localOffsetFromParent = Vector3.zero;
	private bool attachingToCamera = false;
	/// <summary>Whether or not the sound is detached from the sound object and is following the camera.</summary>
	private bool attachedToCamera;
	
	public bool isPaused {get; private set;}

	private bool loadingAndPlayingSound;
	public bool GetLoadingAndPlayingSound () { return loadingAndPlayingSound; }

	/// <summary>If true, the object will parent itself to parentObject on Awake.</summary>
	public bool parentToObjectOnAwake;
	/// <summary>The object to parent to on Awake if parentToObjectOnAwake is on.</summary>
	public Transform parentObject;
	
	private Camera _camera;
	private Transform _cameraTransform;
	private Transform _transform;
	private bool _sourceEnabled;
	private Vector3 _cameraPos;
	private float _volumeFactor;
	private float _sourceLowPass;
	private float _sourceHighPass;
	private float _activityFactor;
	private float _distanceFactor;
	private float _distance;
	private float _maxDistanceEnableDistance;

	private float[] pausedTimes;

	private void Reset ()
	{
		AudioSource myAudioSource = gameObject.GetComponent<AudioSource>();
		if (myAudioSource != null) {source = myAudioSource;}
		else
		{Debug.LogWarning ("The AudioSource for ManagedSound on " + gameObject.name + " could not be found.");}
	}
	

	private void Awake ()
	{
		_transform = gameObject.transform;
		_camera = Camera.main;
		_cameraTransform = _camera.transform;
		_maxDistanceEnableDistance = maxDistance * 1.1f;
		
		AudioSource myAudioSource = gameObject.GetComponent<AudioSource> ();
		if (myAudioSource != null) 	{source = myAudioSource;}
		else
		{Debug.LogWarning ("The AudioSource for ManagedSound on " + gameObject.name + " could not be found.");}

		pausedTimes = new float[audioClipNames.Count];

		if (parentToObjectOnAwake) 
		{
			transform.parent = parentObject;
			transform.localPosition = Vector3.zero;
			transform.localPosition = localOffsetFromParent;
		}

		if (distanceControl == DistanceControl.OFF)
			keepSourceOn = true;
	}
	
	private void OnEnable ()
	{
		if (preloadClipsAtStartFromAssetBundle) {StartCoroutine (LoadClipsFromAssetBundle ());}
		else if (preloadClipsAtStart)
		{
			audioClips = new List<AudioClip>();
			foreach (string s in audioClipNames)
			{
				AudioClip clip = Resources.Load (audioClipPath + s) as AudioClip;
				if (clip != null)
				{audioClips.Add (clip);}
			}
			foreach (string s in movementClipNames)
			{
				AudioClip clip = Resources.Load (audioClipPath + s) as AudioClip;
				if (clip != null)
				{audioClips.Add (clip);}
			}
		}
	}

	private IEnumerator LoadClipsFromAssetBundle ()
	{
		string path;

		if (Application.platform == RuntimePlatform.OSXWebPlayer || Application.platform == RuntimePlatform.WindowsWebPlayer) {path = Application.dataPath + "/Bundles/";}
		else 
		{
			string delimiter = "/";
			if (Application.dataPath.Contains (":")) {delimiter = ":";}
			else if (Application.dataPath.Contains ("\\")) {delimiter = "\\";}
			path = Application.dataPath + delimiter + "Bundles" + delimiter;
			path = "file://" + path;
		}

		string[] name = audioClipPath.Split ('/');
		string url = path + name[name.Length-2] + ".unity3d";
		while (!Caching.ready)	{yield return null;}
		using (WWW www = new WWW(url))
		{
			yield return www;
			if (www.error != null)
				Debug.LogWarning ("Trying to load asset bundle, WWW download had an error:" + www.error);
			else
			{
				audioClips = new List<AudioClip>();
				AssetBundle bundle = www.assetBundle;
				Object[] _audioClips = bundle.LoadAllAssets (typeof (AudioClip));
				foreach (AudioClip c in _audioClips)
				{audioClips.Add (c);}

				_audioClips = null;
				bundle.Unload (false);
			}
		}
	}


	private void Start ()
	{
		// if Start hasn't run yet: only on scene load or first activation
		if (!initialized)
		{
			// on Start update the volume values to the audio source if they haven't been set
			if (source != null)
			{
				startPitch = source.pitch;
				startVolume = source.volume;
			}

			// check for Unload Manager
			if (preloadClipsAtStartFromAssetBundle) {StartCoroutine (LoadClipsFromAssetBundle ());}
			else if (!preloadClipsAtStart)
			{
				GameObject um = GameObject.Find ("UnloadManager");
				if (um != null)
				{unloadManager = um.GetComponent<SoundUnloadManager> ();}
			}
			else
			{
				audioClips = new List<AudioClip>();
				foreach (string s in audioClipNames)
				{
					AudioClip clip = Resources.Load(audioClipPath + s) as AudioClip;
					if (clip != null)
					{audioClips.Add (clip);}
				}
				foreach (string s in movementClipNames)
				{
					AudioClip clip = Resources.Load(audioClipPath + s) as AudioClip;
					if (clip != null)
					{audioClips.Add (clip);}
				}
				// all AudioClips should be loaded in the array and in the AudioSource. Free up the Resources
				Resources.UnloadUnusedAssets ();
			}

			if (repeatMode == RepeatMode.RANDOM_PLAYLIST)
			{
				storedAudioClipNames = new List<string>();
			}

			if (source != null)
			{
				if (looped)
				{source.loop = true;}
				
				if (playOnAwake && !playAtIntervals)
				{
					// sync up only if playOnAwake is on, a playlist is not being used, and syncAwake is on too
					float timeToPlay = 1.0f;
					if (!syncAwake)	{timeToPlay = Random.Range (0.5f, 1.0f);}					
					_playOnAwake = true;
					Invoke ("PlayOnAwake", timeToPlay);
				}

				// collect the filter components, if present
				lowPassFilter = gameObject.GetComponent<AudioLowPassFilter> ();
				highPassFilter = gameObject.GetComponent<AudioHighPassFilter> ();
			}

			if (playAtIntervals && !noPlayOnAwakeIntervals)
			{
				if (randomizeInterval)
				{intervalTime = SelectInterval ();}
				intervalTimer = intervalTime;
			}
			intervalTimer += 0.5f;

			// skew the volume and pitch a small factor to avoid cancellation disparities from audio sources with exactly the same pitch
			// for sources that have exactly the same distance from the receiver. (Causing weird warbling effects randomly.)
			if (phasingPrevention)
			{
				float skewFactor = Random.Range (-0.0105f, 0.01f);
				source.pitch += skewFactor;
				startPitch = source.pitch;
				source.volume += skewFactor;
			}


			// Setup maximum and minimum distances for distance control
			distanceRange = Mathf.Clamp (maxDistance - minDistance, 0, maxDistance);
			// Setup move to locations
			possibleMoveToLocations = new List<Vector3>();
			if (movementControl != MovementControl.OFF)
			{
				movementPossible = true;
				possibleMoveToLocations.Add (transform.position);
				foreach (Transform t in moveToLocations)
				{possibleMoveToLocations.Add (t.position);}
				if (movementControl == MovementControl.FULL_AUTO)
				{
					// set a slightly different timer to move each auto-moving sound separately
					Invoke ("StartMovement", 1.0f);
				}
			}
			initialized = true;
			
		} // if not initialized
	}

	private void PlayOnAwake ()
	{
		if (gameObject.activeInHierarchy && !source.isPlaying)
		{
			PlayAndFade (3);
			_playOnAwake = false;
		}
	}

	private void StartMovement ()
	{
		movementPossible = true;
		Move ();
	}
	
	private void Update ()
	{
		if (source == null)
		{
			return;
		}

		// checks and indicators
		_sourceEnabled = source.enabled;
		_volumeFactor = startVolume;
		_sourceLowPass = _lowPassConst;
		_sourceHighPass = _highPassConst;
		_activityFactor = 1.0f;

		// camera vector for all controls
		_cameraPos = _cameraTransform.position;
		if (distanceControl != DistanceControl.OFF || !keepSourceOn || movementControl != MovementControl.OFF)
		{
			// it is faster to calculate the distance once here than in each type of control
			_distance = Vector3.Distance (_cameraPos, _transform.position);
		}
		
		// check distance control properties
		if (distanceControl != DistanceControl.OFF)
		{
			// with only lookControl on distance won't be used and this won't be a factor
			if (Camera.main != null)
			{
				// add a toggle to enable the source if the camera gets close enough
				if (_distance > _maxDistanceEnableDistance)
				{
					if (!keepSourceOn)
					{source.enabled = false;}
				}
				else
				{
					source.enabled = true;
					
					// 'linear' flat easeOutQuad
					_distanceFactor = 1.0f - Mathf.Clamp ((_distance - minDistance)/distanceRange, 0, 1.0f);
					
					// things that won't work well with volume falloff curves
					// Volume
					if (distanceControl == DistanceControl.VOLUME || distanceControl == DistanceControl.ALL)
					{
						// #Inspector-Adjustable quadratic because it doesn't sound as harsh as linear, which started to get too loud around 30% of 
						// the distance between min and max. (multiply by factor twice because it will go 0>1 unless the range is less than 1)
						_volumeFactor *= _distanceFactor * _distanceFactor;
					}
					
					// High pass filter is off by default, so check it's proper
					if (highPassFilter != null)
					{
						if (distanceControl == DistanceControl.ALL || distanceControl == DistanceControl.HIGHPASS || distanceControl == DistanceControl.LOW_AND_HIGH)
						{
							// use inverse relationship to get the high passed sound (the opposite of the low passed sound)
							_sourceHighPass *= 1.0f - _distanceFactor;
						}
					}

					// Low pass filter is off by default, so check it's proper
					if (lowPassFilter != null)
					{
						if (distanceControl == DistanceControl.ALL || distanceControl == DistanceControl.LOWPASS || distanceControl == DistanceControl.LOW_AND_HIGH)
						{	
							// do a direct relationship and clamp at around 20hz
							_sourceLowPass *= Mathf.Clamp (_distanceFactor, 0.045f, 1.0f);
						}
					}

					// Activity (to repeat cutting of the sound off at the same time)
					if (distanceControl == DistanceControl.ACTIVITY || distanceControl == DistanceControl.ALL)
					{
						_activityFactor *= _distanceFactor * _distanceFactor * _distanceFactor;
					}
				}
			}
		}
		else
		{
			// basic distance control for all
			if (!keepSourceOn && _distance > source.maxDistance + 3)
			{source.enabled = false;}
			else
			{source.enabled = true;}
		}
			
		
		// look control volume
		if (lookControl != LookControl.OFF)
		{
			Vector3 cameraVector = (_cameraPos - _transform.position).normalized;
			float dot = Vector3.Dot (cameraVector, _cameraTransform.TransformDirection (Vector3.forward));
			float lookFactor = 1.0f;
			
			if (lookControlInvert)
			{
				lookFactor = (1.0f + dot)/2.0f;
			}
			else
			{
				lookFactor = (1.0f + (dot * -1.0f))/2.0f;
			}
			
			// apply the factor
			if (lookControl == LookControl.VOLUME || lookControl == LookControl.VOLUME_AND_ACTIVITY)
			{_volumeFactor *= 1.0f - lookControlStrength + (lookFactor * lookControlStrength);}
			if (lookControl == LookControl.ACTIVITY || lookControl == LookControl.VOLUME_AND_ACTIVITY)
			{_activityFactor *= lookFactor * lookFactor * lookFactor;}
		}

		// ability to move sounds
		if (movementPossible && _distance <= moveProximity)
		{
			if (movementControl == MovementControl.REPEAT_ON_PROXIMITY || movementControl == MovementControl.ONCE_ON_PROXIMITY)
			{Move ();}
		}

		_volumeFactor *= fadeVolumeFactor;
		_volumeFactor *= externalVolumeFactor;
		
		// apply the var's to the source
		if (_sourceEnabled)
		{
			source.volume = _volumeFactor;
			
			// set the filters to their new values but don't call them if they are at their no-filter setting
			if (lowPassFilter != null && _sourceLowPass != _lowPassConst)
			{lowPassFilter.cutoffFrequency = _sourceLowPass;}
			if (highPassFilter != null && _sourceHighPass != _highPassConst)
			{highPassFilter.cutoffFrequency = _sourceHighPass;}

			_activityFactor += 1;
		}

		// check for stop and repeat mode requirements
		if (watchListMode == WatchListMode.WAIT_FOR_GAP)
		{
			if (watchList.Count > 0)
			{
				for (int i = 0, l = watchList.Count; i < l; i++)
				{
					if (watchList[i].source.isPlaying)
					{
						_activityFactor = 0;
						i = l;
					}
				}	
			}
		}
		if (_sourceEnabled && !source.isPlaying && !isPaused)
		{
			if (playAtIntervals)
			{
				// lerp the activity factor more rapidly if there is no activity
				intervalTimer -= Time.deltaTime * _activityFactor;	
				if (intervalTimer <= 0.0f)
				{
					if (!waitingForClipReady) 
					{
						StartCoroutine (LoadAndPlaySound (audioClipNames, false, false));
					}
					if (randomizeInterval)
					{intervalTime = SelectInterval ();}
					intervalTimer = intervalTime;
				}
			}
			// play a looped track if there is nothing on repeat mode and it's not playing
			else if (playOnAwake && looped && !waitingForClipReady)
			{
				PlayOnAwake ();
			}
		}
		// unload unlooped tracks when done and out of range
		else if ((!source.isPlaying && source.clip != null) || (!_sourceEnabled && source.clip != null))
		{
			if (!waitingForClipReady)
			{
				if (unloadManager != null)
				{
					if (unloadManager.sourcesPlayingNow.Contains (source))
					{unloadManager.sourcesPlayingNow.Remove (source);}
					
					if (!unloadManager.sourcesToUnloadClips.Contains (source))
					{unloadManager.sourcesToUnloadClips.Add (source);}
				}
				else if (!preloadClipsAtStart && !preloadClipsAtStartFromAssetBundle)
				{
					// Clear out the clip all together if the main list is being cycled through
					AudioClip oldClip = source.clip;
					source.clip = null;
					Resources.UnloadAsset (oldClip);
				}
			}
		}

		// attach the sound object to the camera and play the sound as an ambience
		if (attachedToCamera)
		{
			_transform.position = _cameraTransform.position;
			source.spatialBlend = 0.0f;
		}
	}
	
	private void OnCollisionEnter (Collision collision)
	{
		if (colliderControl == ManagedSound.ColliderControl.PLAY_ONCE)
		{
			if (collideTriggerObjects != null && collideTriggerObjects.Count > 0)
			{
				foreach (GameObject obj in collideTriggerObjects)
				{
					if (collision.gameObject == obj)
					{
						if (!source.isPlaying)
						{PlayOnce ();}
						break;
					}
				}
			}
		}
	}

	private void OnTriggerEnter (Collider collider)
	{
		if (colliderControl == ManagedSound.ColliderControl.PLAY_ONCE)
		{
			if (collideTriggerObjects != null && collideTriggerObjects.Count > 0)
			{
				foreach (GameObject obj in collideTriggerObjects)
				{
					if (collider.gameObject == obj)
					{
						if (!source.isPlaying)
						{PlayOnce ();}
						break;
					}
				}
			}
		}
	}

	private IEnumerator LoadAndPlaySound (List<string> clips, bool forcePlay, bool matchSamplePosition)
	{
		StartCoroutine (LoadAndPlaySound (clips, forcePlay, matchSamplePosition, 0));
		yield return null;
	}
	
	private IEnumerator LoadAndPlaySound (List<string> clips, bool forcePlay, bool matchSamplePosition, double timeToPlay)
	{
		int _samplePosition = 0;
		if (source.clip != null && matchSamplePosition)
		{_samplePosition = source.timeSamples;}

		if (clips.Count == 0 && repeatMode == RepeatMode.RANDOM_PLAY_ONCE)
		{
			// it'll never play if there's nothing in the array to play and it's set to play unique-ly
			yield return null;
		}
		else if (source != null)
		{
			loadingAndPlayingSound = true;
			string selClip = null;
			if (!source.isPlaying || forcePlay)
			{
				if (unloadManager != null && unloadManager.systemOn)
				{
					// check the source into the list of sources that are playing now
					if (!unloadManager.sourcesPlayingNow.Contains (source))
					{unloadManager.sourcesPlayingNow.Add (source);}
					// remove the source to the to-unload list
					if (unloadManager.sourcesToUnloadClips.Contains (source))
					{unloadManager.sourcesToUnloadClips.Remove (source);}
				}
				// get the clip from the options
				selClip = SelectClip (clips);
				if (selClip != null)
				{
					if (unloadManager != null && unloadManager.systemOn)
					{
						// stop the current unload coroutine from running if the manager is in use
						unloadManager.StopCoroutine ("UnloadClips");
						unloadManager.unloadRunning = false;
					}

					if (!preloadClipsAtStart && !preloadClipsAtStartFromAssetBundle)
					{
						ResourceRequest resRequest = Resources.LoadAsync<AudioClip> (audioClipPath + selClip);
						while (!resRequest.isDone) {yield return 0;}
						AudioClip a = (AudioClip)resRequest.asset;
						if (a != null)
						{
							if (source.isPlaying)
							{
								source.Stop ();
								OnStop ();
							}
							source.clip = a;
						}
					}
					else
					{
						foreach (AudioClip c in audioClips)
						{
							// select the correct audio clip to play
							if (selClip == c.name && source.clip != c)
							{
								if (source.isPlaying)
								{
									source.Stop();
									OnStop ();
								}
								source.clip = c;
								source.time = 0;
								break;
							}
						}
					}

					if (source.enabled && source.clip != null)
					{
						while (!source.isPlaying || (source.isPlaying && isPaused))
						{
							if (source.clip.isReadyToPlay)
							{
								waitingForClipReady = false;

								if (matchSamplePosition)
								{source.timeSamples = _samplePosition;}

								for (int i = 0; i < audioClipNames.Count; i++)
								{
									if (source.clip.name == audioClipNames[i])
									{
										source.time = Mathf.Max (0, pausedTimes[i] - 0.3f);
										break;
									}
								}
								
								if (timeToPlay <= 0)
								{source.Play ();}
								else
								{source.PlayScheduled (timeToPlay);}

								break;
							}
							else
							{
								waitingForClipReady = true;
								yield return null;
							}
						}
					}
				}
			}
			loadingAndPlayingSound = false;

			yield return null;
		}
	}
	
	public void AttachToCamera (int time)
	{
		attachingToCamera = true;
		StartCoroutine (LerpToCamera (time));
	}

	private IEnumerator LerpToCamera (float time)
	{
		if (time == 0)
		{time = 0.1f;}
		float t = 0;
		Vector3 startPos = transform.position;
		float startPanLevel = source.spatialBlend;

		while (t < time)
		{
			t += Time.deltaTime;
			transform.position = Vector3.Lerp (startPos, Camera.main.transform.position, Mathf.Pow (t / time, 0.75f));
			source.spatialBlend = Mathf.Lerp (startPanLevel, 0.0f, Mathf.Pow (t / time, 0.75f));
			yield return 0;
		}

		attachedToCamera = true;
		yield return null;
	}

	public void Move ()
	{
		if (possibleMoveToLocations != null && possibleMoveToLocations.Count > 0 && !attachedToCamera && !attachingToCamera)
		{
			Vector3 selLoc = transform.position;
			
			if (randomNextLocation)
			{
				// make sure it doesn't find the one it is at now
				do
				{
					selLoc = possibleMoveToLocations [Random.Range (0, possibleMoveToLocations.Count)];
				}
				while (selLoc == transform.position && possibleMoveToLocations.Count > 1);
			}
			else
			{
				// make sure it can even move (2+ locations added)
				if (possibleMoveToLocations.Count > 1)
				{
					// if it's at the last location
					if (selLoc == possibleMoveToLocations [possibleMoveToLocations.Count-1])
					{
						if (repeatMovementCycle)	{selLoc = possibleMoveToLocations[0];}
						// else, sound object should stay in place until interaction or done.		
						else						{possibleMoveToLocations = null;}
					}
					else
					{
						for (int i = 0; i < possibleMoveToLocations.Count - 1; i++)
						{
							if (transform.position == possibleMoveToLocations[i])
							{
								selLoc = possibleMoveToLocations [i + 1];
								break;
							}
							// if the sound object's position is not in the new list, just move to the first vector3
							else if (i == possibleMoveToLocations.Count - 2)
							{
								selLoc = possibleMoveToLocations[0];
								break;
							}
						}
					} // is at end check
				} // movement possible
				// move the sound to the one added location
				else
				{
					selLoc = possibleMoveToLocations [0];
				}
			} // random or straight repeat movement selection
			
			// if a new (different) location has been selected, move the sound object to it
			// if it's the same as the current position, it ends.
			if (selLoc != transform.position)
			{
				if (movementClipNames.Count > 0)
				{
					if (loopMovementClip)
					{source.loop = true;}
					fadeVolumeFactor = 1.0f;
					StartCoroutine (LoadAndPlaySound (movementClipNames, true, false));
				}
				StartCoroutine (MoveToLocation (selLoc));
			}

		}
	}

	private IEnumerator MoveToLocation (Vector3 target)
	{
		// stop movement from happening while moving
		movementPossible = false;

		// keep track of the current position
		Vector3 startLocation = transform.position;
		float t = 0.0f;

		if (travelTime > 0)
		{
			// move the sound
			while (t < travelTime && !attachingToCamera)
			{
				t += Time.deltaTime;
				transform.position = Vector3.Lerp (startLocation, target, t/travelTime);
				yield return 0;
			}
		}
		else
		{
			transform.position = target;
		}
		
		//stop the movement, if the options are on
		if (loopMovementClip)
		{
			source.loop = false;
			FadeAndStop (0.5f);
		}

		if (movementControl == MovementControl.REPEAT_ON_PROXIMITY || movementControl == MovementControl.AUTO_CONTINUE || movementControl == MovementControl.FULL_AUTO)
		{
			movementPossible = true;
		}

		if (movementControl == MovementControl.AUTO_CONTINUE || movementControl == MovementControl.FULL_AUTO)
		{
			if (possibleMoveToLocations != null && possibleMoveToLocations.Count > 0)
			{
				yield return new WaitForSeconds (repeatMovementWaitTime);
				fadeVolumeFactor = 1.0f;
				Move ();
			}
		}
	}
	
	private string SelectClip (List<string> clips)
	{
		string selClip = null;
		if (clips.Count > 0)
		{
			if (clips.Count == 1)
			{selClip = clips [0];}
			else if (clips.Count > 1)
			{
				// next clip during play methods
				if (repeatMode == RepeatMode.STRAIGHT_PLAYLIST || repeatMode == RepeatMode.NONE)
				{
					// straight playlist
					if (previousSelClip == null)
					{
						// if it is at the start, select the first one
						selClip = clips [0];
						previousSelClip = selClip;
					}
					else if (previousSelClip == clips [clips.Count-1])
					{
						// if it is already at the end, run the playlist complete cutscene, and select the first clip
						// if the repeat playlist mode is enabled
						if (cutsceneOnListComplete != null)
						{cutsceneOnListComplete.Interact ();}

						if (rptPlaylist)
						{
							selClip = clips [0];
							previousSelClip = selClip;
						}
						else
						{selClip = null;}
					}
					else
					{
						// select the next clip in the list
						for (int i = 0; i < clips.Count - 1; i++)
						{
							if (clips[i] == previousSelClip)
							{
								selClip = clips [i+1];
								break;
							}
						}
						previousSelClip = selClip;
					}
				}
				else
				{
					// different sorts of random
					selClip = clips [Random.Range (0, clips.Count)];
					if (repeatMode == RepeatMode.RANDOM_NO_REPEAT || repeatMode == RepeatMode.RANDOM_PLAY_ONCE)
					{
						while (selClip == previousSelClip)
						{selClip = clips [Random.Range (0, clips.Count)];}
						
						if (selClip != previousSelClip)
						{previousSelClip = selClip;}
					}
				}
			}
		}
		else
		{
			// the run-time audio clips are empty - ignoring the selection and letting the sound easily end
		}
		
		// remove options
		if (selClip != null && repeatMode == RepeatMode.RANDOM_PLAY_ONCE)
		{clips.Remove (selClip);}
		else if (selClip != null && repeatMode == RepeatMode.RANDOM_PLAYLIST && clips == audioClipNames)
		{
			// add the playing clip to the store list
			storedAudioClipNames.Add (selClip);
			// remove it from the original
			clips.Remove (selClip);
			
			// if the playlist has been completed (all clips played) refill the audioClipNames list for playing with the cached clips
			if (clips.Count == 0)
			{
				// swap the cached clips into the main party
				foreach (string s in storedAudioClipNames)
				{audioClipNames.Add (s);}
				// clear the cache
				storedAudioClipNames.Clear ();
			}
		}
		
		return selClip;
	}
	
	private float SelectInterval ()
	{
		return Random.Range (minIntervalTime, maxIntervalTime);
	}
	
	public void Pause ()
	{
		if (!isPaused)
		{StartCoroutine (FadeAndPauseCoroutine (1));}
		isPaused = true;
	}
	
	public void FadeAndPause (float fadeTime)
	{
		StartCoroutine (FadeAndPauseCoroutine (fadeTime));
		loadingAndPlayingSound = false;
	}

	private IEnumerator FadeAndPauseCoroutine (float time)
	{
		StartCoroutine (FadeOutAudio (time, false));
		yield return new WaitForSeconds (time);
		
		if (source.enabled)
		{
			source.Pause ();
		}
		isPaused = true;
	}
	
	public void UnPause ()
	{
		if (isPaused)
		{StartCoroutine (UnPauseAndFade ());}
		isPaused = false;
	}
	
	private IEnumerator UnPauseAndFade ()
	{
		if (source.enabled && !source.isPlaying && source.clip != null)
		{source.Play ();}
		yield return StartCoroutine (FadeInAudio (1));
	}

	public void PlayByClipName (string clipName)
	{
		for (int i = 0; i < audioClipNames.Count; i++)
		{
			// play the listed clip by index# so indexing works correctly
			if (clipName.CompareTo (audioClipNames[i]) == 0)
			{
				PlayAtIndex (i);
				if (OnPlayByClipName != null) OnPlayByClipName (clipName); // Calling the event 
				break;
			}
		}
	}

	/// <summary>PlayAtIndex that accepts a float as input because of the click2speak speechtext parameter.</summary>
	/// <param name="index">Index.</param>
	public void PlayAtIndex (float index)
	{	
		PlayAtIndex ((int)index);
		return;
	}
	
	/// <summary>PlayAtIndexMethod that takes an int as input. This is the general access for the methods.</summary>
	/// <param name="index">Index.</param>
	public void PlayAtIndex (int index)
	{
		PlayAtIndex (index, false, true, false);
		return;
	}
	
	/// <summary>Play the audio clip in the index matched in the AudioClipNames list. This is especially useful for synchronized, onchanged events.</summary>
	/// <param name="index">Clip Index.</param>
	/// <param name="loop">If set to <c>true</c> loop the clip.</param>
	/// <param name="autoFade">If set to <c>true</c> automatically fade in from a quiet level to the set level.</param>
	/// <param name="matchSamplePosition">If set to <c>true</c> match the sample positions of the old and new clip</param>
	public void PlayAtIndex (int index, bool loop, bool autoFade, bool matchSamplePosition)
	{
		PlayAtIndex (index, loop, autoFade, matchSamplePosition, 0);
	}
	
	public void PlayAtIndexScheduled (int index, bool loop, double timeToPlay)
	{
		PlayAtIndex (index, loop, false, false, timeToPlay);
	}
	
	public void PlayAtIndex (int index, bool loop, bool autoFade, bool matchSamplePosition, double timeToPlay)
	{
		if (!loadingAndPlayingSound)
		{
			source.loop = loop;
			List<string> clipList = new List<string>();
			if (index <= audioClipNames.Count-1 && audioClipNames[index] != null)
			{
				clipList.Add (audioClipNames[index]);
				
				// set the selClip to this clip, if it hasn't been activated before, it needs to be set.
				previousSelClip = clipList[0];
			}
			if (source.clip == null || clipList[0] != source.clip.name)
			{
				if (timeToPlay <= 0)
				{	
					StartCoroutine (LoadAndPlaySound (clipList, true, matchSamplePosition));
					StartCoroutine (FadeInAudio (0.5f));
				}
				else
				{
					StartCoroutine (LoadAndPlaySound (clipList, true, matchSamplePosition, timeToPlay));
				}
			}
			else
			{
				// source is either paused or it's stopping 
				if (isPaused)
					source.time -= 1.5f;
				
				if (timeToPlay <= 0)
				{
					// if this part needs to fade in, use the method below
					if (autoFade && fadeVolumeFactor < 1)
					{FadeIn (0.2f);}
					source.Play ();
				}
				else
				{
					// if this part needs to fade in, use the method below
					if (autoFade && fadeVolumeFactor < 1)
					{FadeIn (0.2f);}
					source.PlayScheduled (timeToPlay);
				}
				
				// turn off the isPaused status
				isPaused = false;
			}
		}
	}
	
	
	/// <summary>Plays the audio clips in the AudioClipNames list in order for once per list.</summary>
	public void PlayOnce ()
	{
		if (!loadingAndPlayingSound && !source.isPlaying)
		{
			isPaused = false;
			source.loop = false;
			
			StartCoroutine (LoadAndPlaySound (audioClipNames, true, false));
		}
	}
	
	/// <summary>Plays the audio clips in the AudioClipNames list in order for once per list.</summary>
	/// <param name="forcePlay">If set to <c>true</c> force play so that active audio tracks will switch to the new track.</param>
	public void PlayOnce (bool forcePlay)
	{
		if (!loadingAndPlayingSound)
		{
			isPaused = false;
			source.loop = false;
			
			StartCoroutine (LoadAndPlaySound (audioClipNames, forcePlay, false));
		}
	}
	
	public void PlayLooped ()
	{
		if (randomizeInterval)
		{intervalTime = SelectInterval ();}
		intervalTimer = intervalTime;

		if (!loadingAndPlayingSound)
		{
			isPaused = false;
			source.loop = true;
			
			StartCoroutine (LoadAndPlaySound (audioClipNames, true, false));
		}
	}
	
	/// <summary>Plays the audio clips in the AudioClipNames list with the predefined random onawake method.</summary>
	public void PlayDelayed (float delayTime)
	{
		StartCoroutine (DelayThenPlay (delayTime));
	}
	
	/// <summary>Plays the audio clips in the AudioClipNames list with the predefined random onawake method.</summary>
	public void PlayDelayed (float delayTime, float fadeTime)
	{
		StartCoroutine (DelayThenPlayFaded (delayTime, fadeTime));
	}
	
	private IEnumerator DelayThenPlay (float time)
	{
		yield return new WaitForSeconds (time);
		Play ();
	}
	
	private IEnumerator DelayThenPlayFaded (float time, float fadeTime)
	{
		yield return new WaitForSeconds (time);
		PlayAndFade (fadeTime);
	}
	
	public void PlayScheduledSound (double timeToPlay)
	{
		fadeVolumeFactor = 1.0f;
		fadingIn = false;
		fadingOut = false;

		if (!loadingAndPlayingSound)
		{
			isPaused = false;
			StartCoroutine (LoadAndPlaySound (audioClipNames, true, false, timeToPlay));
		}
	}
	
	/// <summary>Plays the OnAwake version of the sound immediately using the LoadAndPlaySound (true, false) method.</summary>
	public void Play ()
	{
		fadeVolumeFactor = 1.0f;
		fadingIn = false;
		fadingOut = false;

		if (randomizeInterval)
		{intervalTime = SelectInterval ();}
		intervalTimer = intervalTime;
		
		if (!loadingAndPlayingSound)
		{
			isPaused = false;
			StartCoroutine (LoadAndPlaySound (audioClipNames, true, false));
		}
	}

	public void PlayAndFade (float time)
	{
		fadingIn = false;
		fadingOut = false;

		if (randomizeInterval)
		{intervalTime = SelectInterval ();}
		intervalTimer = intervalTime;

		if (!loadingAndPlayingSound)
		{
			isPaused = false;
			if (audioClipNames.Count > 0)
			{StartCoroutine (LoadAndPlaySound (audioClipNames, true, false));}
			StartCoroutine (FadeInAudio (time));
		}
	}
	
	public void PlayAndFade (int time)
	{	
		float factor = 0;
		if (time == 0)
		{factor = 0.1f;}
		else
		{factor = time;}

		PlayAndFade (factor);
	}

	public void PlayAndFade ()
	{
		PlayAndFade (0);
	}

	public void PlayAndFade (int time, bool fadePitch)
	{
		PlayAndFade ((float)time, fadePitch);
	}

	public void PlayAndFade (float time, bool fadePitch)
	{
		fadingIn = false;
		fadingOut = false;

		float factor = 0;
		if (time == 0)
		{factor = 0.1f;}
		else
		{factor = time;}

		if (!loadingAndPlayingSound)
		{
			isPaused = false;
			PlayAndFade (factor);
			if (fadePitch)
			{
				fadingPitch = false;
				StartCoroutine (FadeInPitch (factor));
			}
		}
	}

	public void FadeIn (int time)
	{
		fadingOut = false;
		
		float factor = 0;
		if (time == 0)
		{factor = 0.1f;}
		else
		{factor = time;}
		
		StartCoroutine (FadeInAudio (factor));
	}
	
	public void FadeIn (float time)
	{
		// reverse the direction on a change in direction
		fadingOut = false;
		
		if (time == 0)
		{time = 0.1f;}
		StartCoroutine (FadeInAudio (time));
	}
	
	public void Stop ()
	{
		fadingIn = false;
		fadingOut = false;
		
		if (source != null)
		{
			source.Stop();
			OnStop();
		}
	}

	public void OnStop ()
	{
		// clear the current paused time if the current clip is stopped to set up for the next track as an arraylist
		foreach (string s in audioClipNames)
		{
			if (source != null && source.clip != null && source.clip.name == s)
			{
				pausedTimes [audioClipNames.IndexOf (s)] = 0;
				break;
			}
		}
	}

	public void FadeOut (float time)
	{
		// reverse the direction on a change in direction
		fadingIn = false;
		
		StartCoroutine (FadeOutAudio (time, false));
	}
	
	public void FadeOut (int time)
	{
		float factor = 0;
		if (time == 0)
		{factor = 0.5f;}
		else
		{factor = time;}
		
		FadeOut (factor);
	}
	
	/// <summary>Fades out the clip to silence.</summary>
	/// <param name="time">Time.</param>
	public void FadeAndStop (float time)
	{
		// reverse the direction on a change in direction
		fadingIn = false;
		
		StartCoroutine (FadeOutAudio (time, true));
	}
	
	/// <summary>Fades out the clip to silence.</summary>
	/// <param name="time">Time.</param>
	public void FadeAndStop (int time)
	{
		float factor = 0;
		if (time == 0)
		{factor = 0.5f;}
		else
		{factor = time;}
		
		FadeAndStop (factor);
	}

	public void FadeAndStop ()
	{
		FadeAndStop (0);
	}
	
	/// <summary>Fades out the clip to silence including the pitch.</summary>
	/// <param name="time">Time.</param>
	/// <param name="fadePitch">If set to <c>true</c> fade pitch.</param>
	public void FadeAndStop (int time, bool fadePitch)
	{
		FadeAndStop ((float)time, fadePitch);
	}
	
	/// <summary>Fades out the clip to silence including the pitch.</summary>
	/// <param name="time">Time.</param>
	/// <param name="fadePitch">If set to <c>true</c> fade pitch.</param>
	public void FadeAndStop (float time, bool fadePitch)
	{
		float factor = 0;
		if (time == 0)
		{factor = 0.5f;}
		else 
		{factor = time;}
		
		if (fadePitch)
		{
			fadingPitch = false;
			StartCoroutine (FadeOutPitch (factor));
		}
		// either way, fade the volume
		
		// reverse the direction on a change in direction
		fadingIn = false;
		
		StartCoroutine (FadeOutAudio (factor, true));
	}
	
	public bool HasClipsLeft ()
	{	
		// check if there are playlist items left in the audio source
		if (audioClipNames.Count > 0)
		{	return true;}
		
		return false;
	}
	
	/// <summary>This function will cause the source to fade in from the current level.</summary>
	/// <param name="time">Time.</param>
	private IEnumerator FadeInAudio (float time)
	{
		if (!fadingIn)
		{
			fadingIn = true;
			
			// start from the current volume factor and fade to full volume
			float start = fadeVolumeFactor;

			// add a timer var
			float t = 0;
			while (t < time)
			{
				if (!fadingIn)
					break;

				t += Time.deltaTime;
				fadeVolumeFactor = Mathf.Lerp (start, 1.0f, Mathf.Pow (t / time, 1.5f));
				if (t >= time)
				{fadingIn = false;}
				yield return 0;
			}
		}
		yield return null;
	}
	
	/// <summary>Fades the pitch into full from the current pitch level.</summary>
	/// <param name="time">Time.</param>
	private IEnumerator FadeInPitch (float time)
	{
		if (!fadingPitch)
		{
			fadingPitch = true;

			// start from the current time
			float start = source.pitch;		
			
			// add a timer var
			float t = 0;
			while (t < time)
			{
				if (!fadingPitch)
					break;

				t += Time.deltaTime;
				source.pitch = Mathf.Lerp (start, startPitch, Mathf.Pow (t / time, 1.5f));
				yield return 0;
			}
		}
		fadingPitch = false;
		yield return null;
	}
	
	/// <summary>This function causes the audio source to fade out from the current level.</summary>
	/// <returns>The audio.</returns>
	/// <param name="time">Time.</param>
	private IEnumerator FadeOutAudio (float time, bool stop)
	{
		// set the clips current times for pausing between tracks
		if (!fadingOut)
		{
			fadingOut = true;

			float start = fadeVolumeFactor;

			for (int i = 0; i < audioClipNames.Count; i++)
			{
				if (source != null && source.clip != null && source.clip.name == audioClipNames[i])
				{
					pausedTimes [i] = source.time;
					break;
				}
			}

			// add a timer var
			float t = 0;
			while (t < time)
			{
				if (!fadingOut)
					break;

				t += Time.deltaTime;
				fadeVolumeFactor = Mathf.Lerp (start, 0.0f, Mathf.Pow (t / time, 1.5f));
				if (t >= time)
				{fadingOut = false;}
				yield return 0;
			}
		}

		if (stop && fadeVolumeFactor == 0)
		{
			Stop ();
			playOnAwake = false;
			playAtIntervals = false;
		}
		yield return null;
	}
	
	private IEnumerator FadeOutPitch (float time)
	{
		if (!fadingPitch)
		{
			fadingPitch = true;

			// start from the current pitch
			float start = source.pitch;		
			
			// add a timer var
			float t = 0;
			while (t < time)
			{
				if (!fadingPitch)
					break;

				t += Time.deltaTime;
				source.pitch = Mathf.Lerp (start, startPitch, Mathf.Pow (t / time, 1.5f));
				yield return 0;
			}
		}
		fadingPitch = false;
		yield return null;
	}
	
	/// <summary>Sets the audio source's bypass reverb zones to on or off from an int input.</summary>
	/// <param name="set">Set.</param>
	public void SetBypassReverbZones (int set)
	{
		bool setVal = false;
		if (set == 1)
			setVal = true;
		
		SetBypassReverbZones (setVal);
	}
	
	/// <summary>Sets the audio source's bypass reverb zones to on or off from a bool input.</summary>
	/// <param name="set">Set.</param>
	public void SetBypassReverbZones (bool set)
	{
		source.bypassReverbZones = set;
	}

	void OnDestroy () 
	{
		if (audioClips != null && audioClips.Count > 0)
		{	
			for (int i = 0; i < audioClips.Count; i++)
			{
				Resources.UnloadAsset (audioClips[i]);
				audioClips[i] = null;
			}
		}
		source = null;
	}
}
