/*
 * Drives three clock hands from a simulated time that a coroutine advances at a random multiple of
 * real time, with the speed changing every 5 to 10 seconds. FreezeTime stops the coroutine and
 * sets the hands to a given hour and minute, and UnFreezeTime restarts it from the simulated time
 * reached before the freeze. ClampMaxSpeed and RestoreMaxSpeed stop and restart the hands while
 * the coroutine keeps running.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SpinningClock : MonoBehaviour {
	
		public Transform handSeconds;
		public Transform handMinutes;
		public Transform handHours;
		public float seconds;
		public float minutes;
		public float hours;

		private float tSeconds = 1f*60f;	//Converter between Transform Seconds and Unity Time.
		private float tMinutes = 60f*60f;	//Converter between Transform Minutes and Unity Time.
		private float tHours = 60f * 60f * 12f;	//Converter between Transform Hours and Unity Time.

		private float startTime;
	
		public float speedFactor = 100;
		public float maxSpeedFactor = 10000;
		
		private bool start = true;
		private bool range = true;

		void Start() {

			startTime = Time.time;

			StartCoroutine("DoTime");
		}


		private float oldMaxSpeed = 1f;
		public void ClampMaxSpeed() {
			// The guard keeps the saved maximum when clamping twice, so RestoreMaxSpeed never
			// brings back 0.
			if ( maxSpeedFactor != 0f )
				oldMaxSpeed = maxSpeedFactor;
			maxSpeedFactor = 0f;
			speedFactor = 0f;

		}
		public void RestoreMaxSpeed() {
			maxSpeedFactor = oldMaxSpeed;
			speedFactor = Random.Range(1f,(range ? maxSpeedFactor : maxSpeedFactor/1000.0f));

		}

		private IEnumerator DoTime () 
		{
			float t = 0;
			float s = 10;
			
			while(start) {
				startTime = startTime + (Time.deltaTime * speedFactor);
				t = t + Time.deltaTime;

				seconds = startTime%tSeconds;
				minutes = startTime%tMinutes;
				hours = startTime%tHours;
				
				handSeconds.transform.rotation = Quaternion.identity;
				handMinutes.transform.rotation = Quaternion.identity;
				handHours.transform.rotation = Quaternion.identity;

				// Each hand turns by its fraction of a full revolution: startTime 90 gives seconds
				// 30, half of 60, and so 180 degrees.
				handSeconds.transform.Rotate ( 0,0, 360f * Mathf.InverseLerp(0, tSeconds, seconds));
				handMinutes.transform.Rotate ( 0,0, 360f * Mathf.InverseLerp(0, tMinutes, minutes));
				handHours.transform.Rotate ( 0,0, 360f * Mathf.InverseLerp(0, tHours, hours));
				
				// The first change comes after 10 s, and every other change draws from a range a
				// thousand times narrower: with maxSpeedFactor 10000, speeds alternate between
				// 1-10000 and 1-10.
				if (t > s ) {
                    if ( maxSpeedFactor != 0f ) {
                        speedFactor = Random.Range(1f,(range ? maxSpeedFactor : maxSpeedFactor/1000.0f));
                    }
                    else {
                        speedFactor = 0f;
                    }
					
					s = Random.Range(5f,10f);
					
					t = 0;
					range = !range;
				}
				
				yield return null;
			}
		}
		
		public void FreezeTime ( string time ) {
			string[] t = time.Split ( char.Parse(":") );
			
			// Input is "H:M", and the hour hand shows only the whole hour: "3:40" puts it at
			// 10800/43200 = 90 degrees and the minute hand at 2400/3600 = 240 degrees. The second
			// hand stays at zero and startTime is not changed.
			int hours = 3600 * int.Parse( t[0] );
			int minutes = 60 * int.Parse( t[1] );
			
			StopCoroutine ("DoTime");
			
			handSeconds.transform.rotation = Quaternion.identity;
			handMinutes.transform.rotation = Quaternion.identity;
			handHours.transform.rotation = Quaternion.identity;
			
			handMinutes.transform.Rotate ( 0,0, 360f * Mathf.InverseLerp(0, tMinutes, minutes));
			handHours.transform.Rotate ( 0,0, 360f * Mathf.InverseLerp(0, tHours, hours));
			
		}
	
		public void AdvanceNight ( float time ) {
			Invoke ( "DoAdvanceNight", time );
		}
		
		private string[] advanceNights;
		private int advanceCount = 0;
		public void DoAdvanceNight () {

			advanceNights = new string[] { "3:05", "3:15", "3:25", "3:40", "4:0", "4:30", "4:45", "5:10", "5:15" };
			
			// Each call moves to the next time in the list, and from the ninth call on it stays on
			// the last one.
			FreezeTime ( advanceNights[ Mathf.Min ( advanceCount, advanceNights.Length-1 ) ] );	
			advanceCount++;
		}
		
		public void UnFreezeTime () {
			StartCoroutine("DoTime");
		}
}
