/*
 * Forwards one chosen message to the shared DehydrationSceneManager instance and can keep the step
 * alive until a poem completes. The first Run call, while isRunning is false, sends the message.
 * If waitForPoem is set and poemToRead is not yet Complete, isRunning becomes true, and later
 * calls only poll the poem state. Skip reuses Run, so a skipped step still takes effect.
 */
using System;
using UnityEngine;

namespace AC
{
	
	[System.Serializable]
	public class SYSAZADehydrationSceneManager : Action
	{

		public int constantID = 0;
		public int parameterID = -1;
		public bool waitForPoem = false;
		public bool waitForAnswer = false;
		public bool ignoreWhenSkipping = false;
		public float  fadeTime = 0.0f;

		public Poems poemToRead;
		public Hotspot hotspot;

		public enum MessageToSend { ReadPoem,  EnterHotspot, FadeOutJalmeraAudio, FadeInJalmeraAudio, AdvanceCrying, OrderFood, LookAtHotspot, WaitForPoem, GotoCrib, GotoOutside, StopFollowTrack, GotoPrayer};
		public MessageToSend 	messageToSend;

		public SYSAZADehydrationSceneManager ()
		{
			this.isDisplayed = true;
			title = "SYSAZA: DehydrationSceneManager";
		}
		

		public override float Run ()
		{			
			// This guard stops the message from being sent again on the repeated polling calls
			// made while waiting.
			if (!isRunning)
			{
				switch(messageToSend)
				{
				   // This case sends nothing, so it only pauses when waitForPoem is also set.
				   case MessageToSend.WaitForPoem:
					  break;
				   case MessageToSend.ReadPoem:
					  DehydrationSceneManager.Instance.ReadPoem(poemToRead);
					  break;
				   case MessageToSend.EnterHotspot:
					  DehydrationSceneManager.Instance.EnterHotspot(hotspot);
					  break;
				   case MessageToSend.LookAtHotspot:
					  DehydrationSceneManager.Instance.LookAtHotspot(hotspot);
					  break;
				   case MessageToSend.FadeInJalmeraAudio:
					  DehydrationSceneManager.Instance.FadeInJalmeraAudio(fadeTime);
					  break;
				   case MessageToSend.FadeOutJalmeraAudio:
					  DehydrationSceneManager.Instance.FadeOutJalmeraAudio(fadeTime);
					  break;
				   case MessageToSend.OrderFood:
					  DehydrationSceneManager.Instance.OrderFood();
					  break;
				   case MessageToSend.AdvanceCrying:
					  DehydrationSceneManager.Instance.AdvanceCrying();
					  break;
				   case MessageToSend.GotoCrib:
					  DehydrationSceneManager.Instance.GoToCrib();
					  break;
				   case MessageToSend.GotoOutside:
					  DehydrationSceneManager.Instance.GoToOutside();
					  break;
				   case MessageToSend.GotoPrayer:
					  DehydrationSceneManager.Instance.GoToPrayer();
					  break;
				   case MessageToSend.StopFollowTrack:
					  DehydrationSceneManager.Instance.StopFollowTrack();
					  break;

				}
			}

			if (waitForPoem)
			{
				// Checking the state before starting the wait means a poem that is already
				// finished returns 0 at once instead of pausing.
				if (!isRunning && DehydrationSceneManager.Instance.GetPoemState(poemToRead) != PoemState.Complete)
				{
					isRunning = true;
				}
				
				if (DehydrationSceneManager.Instance.GetPoemState(poemToRead)==PoemState.Complete)
				{
					isRunning = false;
				}			
			}
			else
			{
				isRunning = false;
			}
			
			if (isRunning)
			{
				// A nonzero return makes the engine call Run again after this delay, which is what
				// drives the polling loop.
				return (defaultPauseTime);
			}
			
			return 0f;
		}
		
		
		public override void Skip ()
		{
			// When ignoreWhenSkipping is true, the message is never sent during a skip.
			if (!ignoreWhenSkipping)
			{
				Run();
			}
		}
	}
}
