/*
 * Runs the boat ending of a scene: GoToBoat places the boat at its spawn point, launched but
 * hidden, and EnableBoat shows it, fades the music, turns on reverb and schedules StartFog ten
 * seconds later. Each frame Update sets reverb from the boat's distance to the group and, once fog
 * has started and the boat has travelled far enough, ramps fog lighting and foghorn, fading vocal
 * and room-tone channels once it completes. When the storm manager reports the foghorn transition
 * finished, FadeOut follows five seconds later and shows the thank-you screen a second after that.
 */
using UnityEngine;
using System.Collections;
using AC;
namespace ThatDragonCancer
{
	public class TerminalScene2 : MonoBehaviour
	{
		public SceneLighting sceneLighting;
		public StormManager stormManager;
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
		public float musicWaitTime = 12f;
		private bool hasFadedVocal = false;

		private MainCamera mainCamScript;
		public float reverbBoatDistanceMin = 0.4f;
		public float reverbBoatDistanceMax = 2.5f;

		private bool hasTriggeredFadeOut = false;
		private bool isFading = false;
		public FadeToBlack thankYouFade;

		public float lighting5BoatTravelThreshold = 2f;
		public float lighting5Length = 10f;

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
		}

		void Update()
		{
			if(Application.isEditor && listenVolume != lastListenVolume)
			{
				AudioListener.volume = listenVolume;
				lastListenVolume = listenVolume;
			}

			// If in boat, lerp only the distance value
			if(isInBoat)
			{
				// Maps the boat's distance from groupCenter onto 0..1 between the min and max;
				// with the defaults 1.45 units gives (1.45 − 0.4) / 2.1 = 0.5, and anything past
				// 2.5 gives 1.
				reverbController.distance = Mathf.InverseLerp(reverbBoatDistanceMin,reverbBoatDistanceMax,Vector3.Distance(groupCenter.position,boatScript.transform.position));
			}

			// Actually do the boat-going-into-fog lighting
			if(isInFog && boatScript.boatTravelDistance > lighting5BoatTravelThreshold)
			{
				// Ramps from 0 to 1 over lighting5Length seconds, 10 by default, and the same
				// value drives both the foghorn and the lighting blend.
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
				// The flag makes the delayed FadeOut get scheduled once even if the storm flag
				// stays true on later frames.
				Invoke("FadeOut", 5.0f);
				hasTriggeredFadeOut = true;
			}
			
			// Actually do the fading
			if (isFading) {
				// Listener volume drops by one unit per second, so from 1 it takes about a second;
				// after that close lightning is turned off.
				if (AudioListener.volume > 0.0f)
					AudioListener.volume -= Time.deltaTime;
				else if (stormManager.shouldUseCloseLightning) {
					stormManager.shouldUseCloseLightning = false;
				}
			}
		}

		public void GoToBoat()
		{
			Debug.Log("Going to boat");
			isInBoat = true;

			boatScript.FindRenderers();
			// Docking first makes the rigidbody kinematic when it was not, so the move happens
			// with physics off; Dock also clears isLaunched, which lets Launch restore physics at
			// the spawn point.
			boatScript.Dock();
			boatSound.BoatStatus(true);
			rowboat.transform.position = boatSpawnPos;

			boatScript.Launch ();
			boatScript.HideBoat(); // So we can lerp in the boat
		}

		public void EnableBoat()
		{
			StartCoroutine(soundMixer.FadeOut("Music",4f));
			boatScript.ShowBoat();

			if(reverbController != null)
			{
				reverbController.ToggleReverb(true);
			}

			Debug.LogError("OUYA reset input not implemented");
			boatScript.SetCameraTransform(Camera.main.transform);

			Invoke("StartFog",10f);
		}

		// The actual lerp started in update
		private void StartFog()
		{
			sceneLighting.SetSceneLightingStart(5);
			isInFog = true;
		}

		private void FadeOut()
		{
			if (mainCamScript) {
				mainCamScript.FadeOut (2f);
				isFading = true;
			}
			StartCoroutine(DoThankYouScreen(1f));
		}

		private IEnumerator DoThankYouScreen(float waitTime)
		{
			yield return new WaitForSeconds(waitTime);
			// Start the thank you fade
			thankYouFade.gameObject.SetActive(true);
			thankYouFade.FadeOut();
		}
	}
}
