/*
 * Relays ExecuteWaitMessage calls to WaitMessageEvent subscribers and does nothing when there are
 * none.
 */
using UnityEngine;

public class ActionMessageListener : MonoBehaviour {

	#region actions
	public event System.Action WaitMessageEvent;
	#endregion

	public void ExecuteWaitMessage(){

		if(WaitMessageEvent != null) {
			Debug.Log("Sending WaitMessageEvent");
			WaitMessageEvent();
		}
	}
}
