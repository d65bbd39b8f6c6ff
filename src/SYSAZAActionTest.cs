/*
 * Two sequence steps that hold the action list: one returns its delay on the first call and 0 on
 * the next, so it ends after waitTime seconds. The other polls every defaultPauseTime until the
 * listener's WaitMessageEvent sets a flag, then unsubscribes and finishes.
 */
using UnityEngine;
using AC;

[System.Serializable]
public class ActionWait : Action
{
		public float waitTime;
		
		public ActionWait ()
	{
				this.isDisplayed = true;
				title = "SYSAZA: Wait";

		}
		
		public override float Run ()
	{
		if (!isRunning) {
			isRunning = true;
			return waitTime;
		} else {
			isRunning = false;
			return 0;
		}
	}		
}
[System.Serializable]
public class ActionWaitForMessage : AC.Action
{

		public ActionMessageListener listener;
		private bool messageSent;
		
		
		public ActionWaitForMessage ()
		{
				this.isDisplayed = true;
				title = "SYSAZA: Wait For Message";

		}
		
		public override float Run ()
		{
				if (!isRunning) {
						isRunning = true;
						// Reset so a flag left over from an earlier run doesn't end this wait at
						// once.
						messageSent = false;
						listener.WaitMessageEvent += HandleWaitMessageEvent;
						return defaultPauseTime;
				} else {
						if (messageSent) {	
								listener.WaitMessageEvent -= HandleWaitMessageEvent;
								isRunning = false;
								return 0;
						} else {
								return defaultPauseTime;
						}
				}
		}

		public void Kill ()
		{
				listener.WaitMessageEvent -= HandleWaitMessageEvent;
		}

		void HandleWaitMessageEvent ()
		{
				messageSent = true;
		}
}
