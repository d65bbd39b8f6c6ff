/*
 * Runs a flooding scene in which a toy's time value drives lighting and storm, then hands off to
 * the boat ending. While nobody is in the boat and the toy is in character mode, Update maps
 * toy.timeLerp onto lighting, lightmap and storm. Flood switches to lighting state 2 and raises
 * the water, after which FixedUpdate turns the floating toy toward the camera and starts its
 * buoyancy on the flood day. GoToBoat places the boat hidden and docked, EnableBoat launches and
 * shows it and schedules the fog, and once the foghorn transition finishes FadeOut runs an exit
 * cutscene or the thank-you and reset fades.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using AC;
namespace ThatDragonCancer
{
	public class TerminalScene3 : MonoBehaviour
	{
		public TerminalToy toy;
		public Cutscene cutsceneOnExit;
		public SceneLighting sceneLighting;
		public StormManager stormManager;
		private bool isReadyForStorm;
		public Transform groupCenter;
		public GameObject rowboat;
		public Boat boatScript;
		public Vector3 boatSpawnPos;
		public AC.PlayerInput playerInput;
		private BoatSound boatSound;
		private bool isInBoat = false;
		private ReverbZoneController reverbController = null;
		private bool isInFog = false;
		private float boatTravelLerp = 0f;
		public SoundMixer soundMixer;
		public float listenVolume = 1f;
		private float lastListenVolume = 1f;
		public float toyTorquePower = 0.3f;
		public float musicWaitTime = 12f;
		private bool hasFadedVocal = false;

		public FloodWater floodWater;
		private MainCamera mainCamScript;
		public float reverbBoatDistanceMin = 0.4f;
		public float reverbBoatDistanceMax = 2.5f;

		private bool hasTriggeredFadeOut = false;
		private bool isFading = false;
		public FadeToBlack thankYouFade;
		public FadeToBlack resetFade;
		public ResetScene reset;

		public float lighting5BoatTravelThreshold = 2f;
		public float lighting5Length = 10f;
		public float toyBuoyOffset = 0.15f;

		void Start()
		{
			boatSound = GameObject.FindObjectOfType(typeof(BoatSound)) as BoatSound;

			GameObject distantRoomTone = GameObject.Find("DistantRoomTone");
			if(distantRoomTone != null)
			{
				reverbController = distantRoomTone.GetComponent<ReverbZoneController>();
			}

			if(soundMixer == null)
			{
				soundMixer = GameObject.FindObjectOfType(typeof(SoundMixer)) as SoundMixer;
			}

			mainCamScript = Camera.main.GetComponent<MainCamera>();

			// Snaps the lighting fully to state 0, then starts a blend from state 1 with the
			// lightmap blend running, which Update drives from the toy afterwards.
			sceneLighting.shouldUseDiffuse = false;
			sceneLighting.SetSceneLightingStart(0);
			sceneLighting.LerpSceneLighting(1f);
			sceneLighting.SetSceneLightingStart(1);
			sceneLighting.StartLightmapLerp();
		}

		void Update()
		{
			if(Application.isEditor && listenVolume != lastListenVolume)
			{
				AudioListener.volume = listenVolume;
				lastListenVolume = listenVolume;
			}

			if(isInBoat)
			{
				// While in the boat the reverb distance stays at 1 and the toy no longer drives
				// lighting or storm.
				reverbController.distance = 1f;
			}
			else if (toy.toyMode == TerminalToy.ToyMode.CHARACTER) {
				if (!toy.isRewinding) {
					// A paused time value is restored once and then cleared, so it does not
					// override later scrubbing.
					if (toy.pausedTimeLerp > 0f) {
						toy.timeLerp = toy.pausedTimeLerp;
						toy.pausedTimeLerp = 0f;
					}
					if (sceneLighting.currentStateID == 1) {
						// Time is split at floodStage / timeCount: state 1 covers the part before
						// the split and state 2 the part after. With floodStage 3 and timeCount 6
						// the split is 0.5, so timeLerp 0.25 gives 0.5 in state 1 and 0.75 gives
						// 0.5 in state 2.
						float lerpy = Mathf.InverseLerp (0f , (float)toy.floodStage / (float)toy.timeCount, toy.timeLerp);
						sceneLighting.LerpSceneLighting (lerpy);
	
					} else if (sceneLighting.currentStateID == 2){
						float lerpy = Mathf.InverseLerp ((float)toy.floodStage / (float)toy.timeCount , 1f, toy.timeLerp);
						sceneLighting.LerpSceneLighting (lerpy);
					}
					sceneLighting.lightmapLerp = toy.timeLerp;
					stormManager.StormLerp (toy.timeLerp);
				}
				stormManager.SetRainAlpha ();
			}

			// Actually do the boat-going-into-fog lighting
			if(isInFog && boatScript.boatTravelDistance > lighting5BoatTravelThreshold)
			{
				boatTravelLerp += Time.deltaTime/lighting5Length;
				boatTravelLerp = Mathf.Clamp01(boatTravelLerp);

				stormManager.foghornDriverValue = boatTravelLerp;
				sceneLighting.LerpSceneLighting(boatTravelLerp);

				if(!hasFadedVocal && boatTravelLerp >= 1f)
				{
					Debug.Log("Fading out vocals");
					StartCoroutine(soundMixer.FadeOut("Vocal",4f));
					StartCoroutine(soundMixer.FadeOut("DistantRoomTone", 8f));
					StartCoroutine(soundMixer.FadeOut("RoomTone", 8f));
					hasFadedVocal = true;
				}
			}

			// Make sure the foghornFadeTimer finished
			if (!hasTriggeredFadeOut && stormManager.hasFinishedFoghornTransition) {
				Invoke("FadeOut", 5.0f);
				hasTriggeredFadeOut = true;
			}
			
			// Actually do the fading
			if (isFading) {
				if (AudioListener.volume > 0.0f)
					AudioListener.volume -= Time.deltaTime;
				else if (stormManager.shouldUseCloseLightning) {
					stormManager.shouldUseCloseLightning = false;
				}
			}
		}

		void FixedUpdate()
		{
			if(floodWater.gameObject.activeSelf)
			{
				// Update torque if the toy is buoyant and has finished raising, independent from the character controls
				if(!toy.GetComponent<Rigidbody>().isKinematic && toy.IsAtToy())
				{
					// Find angle between self and camera, direction
					float toyAngle = Mathf.Atan2( toy.transform.forward.x, toy.transform.forward.y ) * Mathf.Rad2Deg;
					Vector3 dirToCam = (Camera.main.transform.position - toy.transform.position).normalized;

					// Both angles use the x and y components, and the clamped difference gives a
					// torque of ±toyTorquePower about the toy's local X axis once it exceeds 1°; a
					// 40° difference gives (0.3, 0, 0) with the default.
					float camAngle = Mathf.Atan2( dirToCam.x, dirToCam.y ) * Mathf.Rad2Deg;
					float angleDiff = Mathf.DeltaAngle( toyAngle, camAngle );
					float angleSign = Mathf.Clamp(angleDiff,-1f,1f);
					
					Vector3 dir = new Vector3(angleSign,0f,0f) * toyTorquePower;
					toy.GetComponent<Rigidbody>().AddRelativeTorque(dir);
				}

				// Make sure on the guaranteed floatation day that the toy begins floating after the water is high enough
				if(toy.timeOfDayID == toy.floodStage)
				{
					// Activate the rigidbody if the water is high enough and the rb is kinematic
					if(floodWater.transform.position.y >= toy.transform.position.y + toyBuoyOffset && toy.GetComponent<Rigidbody>().isKinematic)
					{
						// Water at 1.0 and a toy at 0.8 with the 0.15 offset passes (1.0 ≥ 0.95);
						// BuoyOn is called on each physics step that finds the toy still
						// kinematic.
						toy.BuoyOn();
					}
				}
			}
		}

		public void Flood()
		{
			sceneLighting.SetSceneLightingStart(2);
			floodWater.gameObject.SetActive(true);
			floodWater.RaiseWater();
		}

		public void GoToBoat()
		{
			Debug.Log("Going to boat");
			isInBoat = true;

			boatScript.FindRenderers();
			boatScript.Dock();
			boatSound.BoatStatus(true);
			rowboat.transform.position = boatSpawnPos;
			boatScript.HideBoat(); // So we can lerp in the boat
		}

		public void EnableBoat()
		{
			stormManager.CloseLightning();
			// Launching happens here rather than in GoToBoat, so the boat stays docked and hidden
			// until this call.
			boatScript.Launch ();

			StartCoroutine(soundMixer.FadeOut("Music",4f));
			boatScript.ShowBoat();

			if(reverbController != null)
			{
				reverbController.ToggleReverb(true);
			}

			boatScript.SetCameraTransform(Camera.main.transform);

			Invoke("StartFog",10f);
		}

		// The actual lerp started in update
		private void StartFog()
		{
			Debug.Log("StartFog()");
			// Fog here blends from lighting state 3; Update starts the ramp once the boat has
			// travelled past the threshold.
			sceneLighting.SetSceneLightingStart(3);
			isInFog = true;
		}

		private void FadeOut()
		{
			// With an exit cutscene set, it alone runs and none of the fades or the reset prompt
			// happen.
			if(cutsceneOnExit != null)
			{
				cutsceneOnExit.Interact();
			}
			else
			{
				if (mainCamScript) {
					mainCamScript.FadeOut (2f);
					isFading = true;
				}
				// Start the thank you fade, the reset fade will start after the end of the fade, but with a delay from the script itself
				thankYouFade.gameObject.SetActive (true);
				thankYouFade.FadeOut ();
				resetFade.gameObject.SetActive (true);
				resetFade.FadeOut ();
				// The reset prompt waits resetFade.waitTime seconds after both fades start.
				StartCoroutine (ResetOnButton (resetFade.waitTime));
			}
		}

		private IEnumerator ResetOnButton(float waitTime)
		{
			yield return new WaitForSeconds(waitTime);
			// Prompt the reset
			reset.ResetOnButton ();
		}

	}
}
