/*
 * Sends a named message to the object tagged Player, with or without an integer argument. The name
 * is either a fixed choice from the enum or a custom string.
 */
using UnityEngine;
using AC;

[System.Serializable]
public class ActionSendMessagePlayer : Action
{

	public enum MessageToSend { TurnOn, TurnOff, EnableLook, DisableLook, Custom, RolledOn, RolledOff, OnBack };
	public MessageToSend messageToSend;
	
	public bool sendValue;
	public int customValue;
	public string customMessage = "";
	
	public ActionSendMessagePlayer()
	{
		this.isDisplayed = true;
		title = "Player: Send message";
	}

	override public float Run ()
	{
		GameObject g = GameObject.FindWithTag("Player");
		if (g != null) {
			// Custom has no branch below, so it keeps customMessage; every other choice is
			// replaced by its own name as text.
			string message = customMessage;
			
			if (messageToSend == MessageToSend.TurnOn) {
				message = "TurnOn";
			} else if (messageToSend == MessageToSend.TurnOff) {
				message = "TurnOff";
			} else if (messageToSend == MessageToSend.RolledOn) {
				message = "RolledOn";
			} else if (messageToSend == MessageToSend.RolledOff) {
				message = "RolledOff";
			} else if (messageToSend == MessageToSend.EnableLook) {
				message = "EnableLook";
			} else if (messageToSend == MessageToSend.DisableLook) {
				message = "DisableLook";
			} else if (messageToSend == MessageToSend.OnBack) {
				message = "OnBack";
			}
			
			// Without a value, a missing handler is ignored; with customValue, SendMessage uses
			// its default options, which report an error when no receiver exists.
			if (!sendValue)
				g.SendMessage (message, SendMessageOptions.DontRequireReceiver);
			else
				g.SendMessage (message, customValue);
		}

		return 0f;
	}
	
}
