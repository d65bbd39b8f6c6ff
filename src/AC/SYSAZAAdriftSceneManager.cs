/*
 * Sends one chosen command to the AdriftSceneManager singleton and can hold the action list until
 * a poem completes. On the first Run call the switch dispatches the command. isRunning then marks
 * the waiting phase: later calls only poll GetPoemState and return defaultPauseTime until the poem
 * reports Complete, then return 0. Skip reruns the same logic unless ignoreWhenSkipping is set.
 */
using UnityEngine;
using System;
using AC;

namespace AC
{
		[System.Serializable]
		public class SYSAZAAdriftSceneManager : Action
		{	
				public int constantID = 0;
				public float floatToSend;
				public BottleGroup.BottlePerson bottlePerson;
				public Bottle bottle;
				public enum MessageToSend
				{
						ReadPoem,
						EnterHotspot,
						LookAtHotspot,
						WaitForPoem,
						BoatEnterHotspot,
						PerchOnHotspot,
						LeavePerch,
						FightComplete,
						DiaryComplete,
						SwimDownComplete,
						PlayJesusPart1,
						PlayJesusPart2,
						SetTimeOfDay,
						SetTimeOfDayImmediately,
						PlayBottle
				}
				;
				public MessageToSend messageToSend;
				public AdriftPoems poemToRead;
				public Hotspot hotspot;
				public float fadeTime;
				public bool ignoreWhenSkipping;
				public bool waitForPoem;
				public bool waitForAnswer;
				
				public int parameterID = -1;
				
				public SYSAZAAdriftSceneManager ()
				{
						this.isDisplayed = true;
						title = "SYSAZA: AdriftSceneManager";

				}
				
				public override float Run ()
				{
						// Only the first call dispatches; polling calls skip the switch so the
						// command isn't sent twice.
						if (!isRunning) {
								switch (messageToSend) {
								case MessageToSend.WaitForPoem:
										break;
								case MessageToSend.ReadPoem:
										AdriftSceneManager.Instance.ReadPoem (poemToRead);
										break;
								case MessageToSend.EnterHotspot:
										AdriftSceneManager.Instance.EnterHotspot (hotspot);
										break;
								case MessageToSend.LookAtHotspot:
										AdriftSceneManager.Instance.LookAtHotspot (hotspot);
										break;
								case MessageToSend.BoatEnterHotspot:
										AdriftSceneManager.Instance.BoatEnterHotspot (hotspot);
										break;				
								case MessageToSend.PerchOnHotspot:
										AdriftSceneManager.Instance.PerchOnHotspot (hotspot);
										break;
								case MessageToSend.LeavePerch:
										AdriftSceneManager.Instance.LeavePerch ();
										break;
								case MessageToSend.FightComplete:
										AdriftSceneManager.Instance.FightComplete ();
										break;
								case MessageToSend.DiaryComplete:
										AdriftSceneManager.Instance.DiaryComplete ();
										break;
								case MessageToSend.SwimDownComplete:
										AdriftSceneManager.Instance.SwimDownComplete ();
										break;
								case MessageToSend.PlayJesusPart1:
										// The returned poem overwrites the serialized poemToRead
										// field, so the wait below follows that poem, and the new
										// value stays on this action afterward.
										poemToRead = AdriftSceneManager.Instance.PlayJesusPart1 ();
										break; 
								case MessageToSend.PlayJesusPart2:
										poemToRead = AdriftSceneManager.Instance.PlayJesusPart2 ();
										break;
								case MessageToSend.SetTimeOfDay:
										AdriftSceneManager.Instance.SetTimeOfDay (floatToSend);
										break;
								case MessageToSend.SetTimeOfDayImmediately:
										AdriftSceneManager.Instance.SetTimeOfDayImmediately (floatToSend);
										break;
								case MessageToSend.PlayBottle:
										AdriftSceneManager.Instance.PlayBottle (bottlePerson, bottle, hotspot);
										break;
								}
						}
						// With waitForPoem off, or with the poem None, the step ends on its first
						// call.
						if (waitForPoem && poemToRead != AdriftPoems.None) {
								if (!isRunning) {
										if (AdriftSceneManager.Instance.GetPoemState (poemToRead) != AdriftPoemState.Complete) {
												Debug.Log ("Wait for poem to finish: " + poemToRead.ToString ());
												isRunning = true;
										}
								}
								// This is also checked on the first call, so a poem already
								// Complete leaves isRunning false and the step returns 0 without
								// pausing.
								if (AdriftSceneManager.Instance.GetPoemState (poemToRead) == AdriftPoemState.Complete) {
										Debug.Log ("Poem Finished no longer waiting: " + poemToRead);
										isRunning = false;
								}
						} else {
								isRunning = false;
						}

						if (isRunning) {
								return (defaultPauseTime);
						}
						return 0f;
				}
				
				/// <summary>
				/// When the list is skipped, Run is called once so the command still takes effect,
				/// unless ignoreWhenSkipping drops it; the returned pause is not used.
				/// </summary>
				public override void Skip ()
				{
						if (!ignoreWhenSkipping) {
								Run ();
						}
				}
		}
}
