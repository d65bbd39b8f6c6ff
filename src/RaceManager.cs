/*
 * Singleton race controller. StartRace starts the stoplight countdown, which calls back
 * CutsceneReady, CutsceneSet and CutsceneGo in turn. CutsceneGo turns on every checkpoint
 * generator, resets lap and index, and sets isRacing. Checkpoint receives each checkpoint the kart
 * reaches: it advances through the ordered list, counts a lap at the last checkpoint, and ends the
 * race when checkpoint 0 is crossed with currentLap at totalLaps + 1. The GUI, the cutscenes and
 * the RaceEndedEvent are driven from those steps.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;

public class RaceManager : MonoBehaviour {
	public static RaceManager instance;
	public int totalLaps = 3;
    public RaceStoplight stopLight;
	public RaceTrackGUI gui;
	
	public AC.Cutscene cutsceneReady;
	public AC.Cutscene cutsceneSet;
	public AC.Cutscene cutsceneGo;
	public AC.Cutscene cutsceneLap;
	public AC.Cutscene cutsceneFinalLap;
	public AC.Cutscene cutsceneFinishLine;
	public AC.Cutscene cutsceneFinishLineClose;
	public AC.Cutscene cutsceneWrongWay;
	
	public List<RaceGemGenerator> checkpoints = new List<RaceGemGenerator>();
	
	public bool isRacing = false;
	public int currentCheckpointIndex = 0;
	public int currentLap = 1;
	
	public List<RaceGem> collectedGems = new List<RaceGem>();
	public GoKart goKart;
	
	public bool steeringEnabled = true;
	
	public RaceGemGenerator currentCheckpoint {
		get {
			return checkpoints[currentCheckpointIndex];
		}
	}
	

	/// <summary>
	/// A value of -1 means the length has not been computed yet; GetTrackLength fills it in and
	/// caches it.
	/// </summary>
	public float _trackLength = -1;
	bool firstCheckpoint = true;
	bool finishedLap;
	Tween _path;
	
    public static RaceManager GetInstance()
    {
        return instance;
    }
	
	void Awake () {
		// The first instance to wake becomes the singleton; later instances leave it unchanged.
		if (instance == null) {
			instance = this;
		}
		firstCheckpoint = true;
	}
	
	public Vector3[] GetCheckpointPath () {
		Vector3[] path = new Vector3[checkpoints.Count];
		for(int i = 0; i < checkpoints.Count; i++){
			path[i] = checkpoints[i].transform.position;
		}
		return path;
	}
	
	public void CollectGem (RaceGem gem) {
		goKart.AwardPoints();
	}
	
	/// <summary>
	/// Sums the distances between consecutive checkpoints, plus the closing leg from the last back
	/// to the first. Checkpoints at (0,0,0), (3,0,0) and (3,4,0) give 3 + 4 + 5 = 12. The list
	/// needs at least one checkpoint.
	/// </summary>
	public float GetTrackLength() {
		if (_trackLength == -1) {
			_trackLength = 0;
			RaceGemGenerator checkpoint = checkpoints[0];
			for(int i = 1; i < checkpoints.Count; i++){
				RaceGemGenerator nextCheckpoint = checkpoints[i];
				_trackLength += Vector3.Distance(nextCheckpoint.transform.position, checkpoint.transform.position);
				checkpoint = checkpoints[i];
			}
		
			//Add start and end
			_trackLength += Vector3.Distance(checkpoints[0].transform.position, checkpoint.transform.position);
		}
		
		return _trackLength;
	}
	
	Vector3 fromPos;
	Vector3 toPos;
	/// <summary>
	/// The previous checkpoint wraps to the last one when the index is 0. Both endpoints shift
	/// sideways by rightOffset along their own right vectors, and the results are kept in fromPos
	/// and toPos.
	/// </summary>
	public Vector3 GetCheckpointDirection (float rightOffset) {
		int fromCheckpoint = currentCheckpointIndex - 1;
		if (fromCheckpoint < 0) {
			fromCheckpoint = checkpoints.Count - 1;
		}
		
		fromPos = checkpoints[fromCheckpoint].transform.position + checkpoints[fromCheckpoint].transform.right * rightOffset;
		toPos = checkpoints[currentCheckpointIndex].transform.position + checkpoints[currentCheckpointIndex].transform.right * rightOffset;
		
		Vector3 dir = toPos - fromPos;
		return dir;
	}
	
	public float GetCheckpointBounds () {
		// Half of the checkpoint's x scale serves as its lateral half-width.
		return checkpoints[currentCheckpointIndex].transform.localScale.x / 2.0f;
	}
	
	public float GetLastCheckpointBounds () {
		int fromCheckpoint = currentCheckpointIndex - 1;
		if (fromCheckpoint < 0) {
			fromCheckpoint = checkpoints.Count - 1;
		}
		
		return checkpoints[fromCheckpoint].transform.localScale.x / 2.0f;
	}
	
	/// <summary>
	/// Trace with 4 checkpoints and totalLaps 3: checkpoints 0 to 2 each advance the index;
	/// checkpoint 3 takes the else branch and sets lap 2 and index 0. The next checkpoint 0 clears
	/// finishedLap. After the third pass of checkpoint 3 the lap is 4, and the following checkpoint
	/// 0 finishes the race.
	/// </summary>
	public void Checkpoint (RaceGemGenerator checkpoint) {
		// The last checkpoint counts only once the index has reached it; until then this first
		// branch is taken and a mismatch is ignored.
		if (currentCheckpointIndex < checkpoints.Count-1 && isRacing) {
			if (checkpoint == checkpoints[currentCheckpointIndex]) {
				// firstCheckpoint skips the lap check on the first crossing of checkpoint 0, at
				// the start line; it is set true only in Awake.
				if (currentCheckpointIndex == 0 && !firstCheckpoint) {
					if (finishedLap) {
						finishedLap = false;
						if (currentLap == totalLaps + 1) {
							steeringEnabled = false;
							gui.TurnOnRaceResults();
							if (cutsceneFinishLine) {
								cutsceneFinishLine.Interact();
							}
							Events.instance.Raise(new RaceEndedEvent());
						}else if (currentLap > totalLaps + 1) {
							//They missed the finish line and are going backwards
							Debug.Log("isRacing !!!!!");
							if (cutsceneFinishLineClose) {
								cutsceneFinishLineClose.Interact();
							}
							isRacing = false;
							// Invoke by method name calls TurnOffRace two seconds later, which
							// slides the HUD out.
							Invoke("TurnOffRace", 2);
						}
					}
				}
				currentCheckpointIndex++;
				
				firstCheckpoint = false;
			}
		}else if(checkpoint == checkpoints[checkpoints.Count-1] && isRacing) {
			
			finishedLap = true;
			
			currentLap++;
			currentCheckpointIndex = 0;

			// Only laps 2 and 3 have their own GUI graphics.
			if (currentLap == 2) {
				gui.Lap2();
			}else if (currentLap == 3) {
				gui.Lap3();
			}
			
			if (currentLap < totalLaps) {
				if(cutsceneLap){
					cutsceneLap.Interact();
				}
			}else if (currentLap == totalLaps) {
				if(cutsceneFinalLap){
					cutsceneFinalLap.Interact();
				}
			}
		}
	}
	
	public void HideWrongWay () {
		gui.HideWrongWay();
	}
	
	/// <summary>
	/// Cancelling and re-invoking restarts the one-second timer, so the sign stays up while calls
	/// keep coming and hides one second after the last one.
	/// </summary>
	public void WrongWay () {
		if (!gui.wrongWay.enabled) {
			gui.WrongWay();
		}
		
		CancelInvoke("HideWrongWay");
		Invoke("HideWrongWay", 1);
		
		if(cutsceneWrongWay){
			cutsceneWrongWay.Interact();
		}
	}
	
	public void TurnOffRace () {
		gui.TurnOffRaceResults();
	}
	
	public void StartRace () {
		
		stopLight.TurnOn();
		
		// Destroys whatever gems collectedGems holds from a previous race and starts a new empty
		// list.
		foreach(RaceGem gem in collectedGems){
			Destroy(gem.gameObject);
		}
		collectedGems = new List<RaceGem>();
		
	}
	
	public void CutsceneReady () {
		if(cutsceneReady){
			cutsceneReady.Interact();
		}
	}
	
	public void CutsceneSet () {
		if(cutsceneSet){
			cutsceneSet.Interact();
		}
	}
	
	
	public void CutsceneGo () {
		if(cutsceneGo){
			cutsceneGo.Interact();
		}
		
		foreach(RaceGemGenerator checkpoint in checkpoints){
			checkpoint.TurnOn();
		}
		isRacing = true;
		steeringEnabled = true;
		currentLap = 1;
		currentCheckpointIndex = 0;
		gui.TurnOn();
	}
}
