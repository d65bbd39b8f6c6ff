/*
 * At startup, builds a greeting card in every child slot of a grouped object and fills the cards
 * with lines from a text asset. For each slot it strips the slot's own mesh, instantiates the card
 * prefab beneath it, and builds an Adventure Creator hotspot and background interaction for it.
 * The interaction sends Open to the card, waits out the pickup, waits for a button press and sends
 * Close. GreetingCard's own callbacks drive the animation between those steps. Messages are then
 * assigned to cards in slot order.
 */
using UnityEngine;
using System.Collections.Generic;
using AC;

public class GreetingCardManager : MonoBehaviour {

    public GameObject greetingCardPrefab;
    public string messageFilePath;
    public string messageFile;
    public string cursorLabel = "Eye";
    Transform cardGroup;
    GreetingCard[] cards;

	public TextAsset textAsset;

	void Start () {

        // The slot group is the child transform held by the ParentObject component on this object.
        cardGroup = GetComponent<ParentObject>().child;

		List<GreetingCard> tempList = new List<GreetingCard>();
        foreach (Transform server in cardGroup)
        {
			// Destroy takes effect at the end of the frame; the slot keeps its transform as the
			// card's parent.
			Destroy( server.GetComponent<MeshFilter>());
			Destroy( server.GetComponent<MeshRenderer>());

			GameObject newCard = GameObject.Instantiate(greetingCardPrefab);
			newCard.transform.parent = server;
            // Called after parenting so the recorded rest pose is the slot's own position.
            newCard.GetComponent<GreetingCard>().SetLocalRotationPosition(
                Quaternion.identity,
                Vector3.zero);


            Hotspot hotspot = new GameObject().AddComponent<Hotspot>();
            hotspot.gameObject.name = "Hotspot_" + newCard.name;
            hotspot.useButton.isDisabled = false;
            hotspot.provideUseInteraction = true;
            hotspot.useButtons.Add(new AC.Button());
            newCard.GetComponent<GreetingCard>().hotspot = hotspot;

            Button newButton = hotspot.useButtons[0];

            BoxCollider col = hotspot.gameObject.AddComponent<BoxCollider>();
            col.isTrigger = true;

            // Picks the first cursor icon whose label matches cursorLabel; without a match the
            // button keeps its default icon.
            foreach (AC.CursorIcon icon in KickStarter.cursorManager.cursorIcons)
            {
                if (icon.label == cursorLabel)
                {
                    newButton.iconID = icon.id;
                    break;
                }
            }
            AC.Interaction newInteraction = new GameObject().AddComponent<AC.Interaction>();
                newInteraction.isSkippable = false;
                newInteraction.actionListType = AC.ActionListType.RunInBackground;
			newInteraction.gameObject.name = "Interaction_"+newCard.name;
			newInteraction.transform.parent = server;

            newButton.interaction = newInteraction;

            ActionSendMessage sendMessageAction = ScriptableObject.CreateInstance<AC.ActionSendMessage>();
            sendMessageAction.messageToSend = AC.ActionSendMessage.MessageToSend.Custom;
            sendMessageAction.customMessage = "Open";
			sendMessageAction.linkedObject = newCard;
            newButton.interaction.actions.Add(sendMessageAction);
			

            ActionWait waitAction = ScriptableObject.CreateInstance<ActionWait>();
            // Waiting pickupDuration matches the pickup tween, so the button wait begins once the
            // card has arrived.
            waitAction.waitTime = newCard.GetComponent<GreetingCard>().pickupDuration;
            newButton.interaction.actions.Add(waitAction);

            ActionSYSAZAWaitForButton waitButtonAction = ScriptableObject.CreateInstance<ActionSYSAZAWaitForButton>();
            waitButtonAction.buttonState = ActionSYSAZAWaitForButton.ButtonState.Down;
            waitButtonAction.waitTimeType = ActionSYSAZAWaitForButton.WaitTimeType.Fixed;
            waitButtonAction.waitTime = 0.0f;
            newButton.interaction.actions.Add(waitButtonAction);

            sendMessageAction = ScriptableObject.CreateInstance<AC.ActionSendMessage>();
            sendMessageAction.messageToSend = AC.ActionSendMessage.MessageToSend.Custom;
            sendMessageAction.customMessage = "Close";
			sendMessageAction.linkedObject = newCard;
            newButton.interaction.actions.Add(sendMessageAction);

            hotspot.transform.parent = newCard.transform;
            // Placed under the card at a quarter scale, slightly offset from the card's origin.
            hotspot.gameObject.layer = LayerMask.NameToLayer("Interactive");
            hotspot.transform.localPosition = new Vector3(-.1f,.1f,0);
            hotspot.transform.localRotation = Quaternion.identity;
            hotspot.transform.localScale = Vector3.one * 0.25f;

            tempList.Add(newCard.GetComponent<GreetingCard>());
		}

        cards = tempList.ToArray();

		string[] messages = textAsset.text.Split('\n');

		int i = 0;
		int missingSendersCount = 0;
		foreach (string msg in messages)
		{
			if(i < cards.Length)
			{
				cards[i].SetMessage(msg);		
				i+=1;
			}
			else
			{
				missingSendersCount+=1;
				Debug.Log("Missing Card for : "+ msg);
			}
		}

		Debug.LogWarning("Missing Cards for "+missingSendersCount+" messgs");
	}
	

}
