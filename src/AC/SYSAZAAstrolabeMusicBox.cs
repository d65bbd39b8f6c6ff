/*
 * Triggers an AstrolabeMusicBox phase, or a talk for that phase, on the first Run call. When
 * waitForPhase is set, it keeps the action list paused by returning defaultPauseTime on each later
 * call until GetPhaseState reports Complete.
 */
using UnityEngine;
using System;
using AC;

namespace AC
{
		[System.Serializable]
		public class SYSAZAAstrolabeMusicBox : Action
		{	
				public int constantID = 0;
				
				public enum MessageToSend
				{
						TriggerPhase,
						WaitForPhase,
						PlayJalmeraTalk
				}
				;
				public MessageToSend messageToSend;
				public Phases phaseToTrigger;
				public float fadeTime;
				public bool ignoreWhenSkipping;
				public bool waitForPhase;
				public bool waitForAnswer;
				
				public int parameterID = -1;
				
				public SYSAZAAstrolabeMusicBox ()
				{
						this.isDisplayed = true;
						title = "SYSAZA: AstrolabeMusicBox";

				}
				
				public override float Run ()
				{
						if (!isRunning) {
								switch (messageToSend) {
								case MessageToSend.WaitForPhase:
										break;
								case MessageToSend.TriggerPhase:
										AstrolabeMusicBox.Instance.TriggerPhase (phaseToTrigger);
										break;
								case MessageToSend.PlayJalmeraTalk:
										// The talk is keyed by the same phaseToTrigger value, so
										// waitForPhase then waits on that phase.
										AstrolabeMusicBox.Instance.PlayJalmeraTalk (phaseToTrigger);
										break;

								}
						}
						if (waitForPhase) {
								if (!isRunning) {
										if (AstrolabeMusicBox.Instance.GetPhaseState (phaseToTrigger) != PhaseState.Complete) {
												Debug.Log ("Wait for phase to finish: " + phaseToTrigger.ToString ());
												isRunning = true;
										}
								}
								// On the first call a phase already Complete never sets isRunning,
								// so the step returns 0 without pausing.
								if (isRunning) {
										if (AstrolabeMusicBox.Instance.GetPhaseState (phaseToTrigger) == PhaseState.Complete) {
												Debug.Log ("Phase Finished no longer waiting: " + phaseToTrigger);
												isRunning = false;
										}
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
				/// Skipping reruns the dispatch unless ignoreWhenSkipping is set.
				/// </summary>
				public override void Skip ()
				{
						if (!ignoreWhenSkipping) {
								Run ();
						}
				}
		}
}
