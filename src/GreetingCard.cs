/*
 * Animates one card from its resting slot up to the front of the main camera, opens it to show its
 * message, then plays the sequence in reverse. Open starts a chain of HOTween callbacks. The
 * pickup tween ends in OnArrived, which opens the front and ends in OnOpened, which zooms in.
 * Close reverses this through OnClose and OnCloseFinish. Every tween uses the ID made of the
 * object name plus "Card", so one Kill call stops all of a card's running tweens.
 * SetLocalRotationPosition must run after the card is parented, because it records the world pose
 * and parent that OnClose returns to. Hotspot use is off from Open until OnCloseFinish.
 */
using UnityEngine;
using Holoville.HOTween;
using AC;

public class GreetingCard : MonoBehaviour {

    public Transform front;
	public Renderer frontRenderer;
    public Transform back;
    public Renderer backRenderer;
	public TMPro.TextMeshPro text;
    public Hotspot hotspot;

    public string message;

    /// <summary>
    /// Local Euler angles of the front panel when shut and when fully opened.
    /// </summary>
    public Vector3 closeEuler = new Vector3(0, 0, 10.0f);
    public Vector3 openEuler = new Vector3(0, 0, 160.0f);


    /// <summary>
    /// Pose relative to the camera while the card is held; zoomCameraOffset is the nearer local
    /// position reached after opening.
    /// </summary>
    public Vector3 localCameraOffset = new Vector3(0.0f, 0.0f, 0.4f);
    public Vector3 localCameraRotation = new Vector3 (340.0f, 180.0f, 0);
    public Vector3 zoomCameraOffset = new Vector3(-0.055f, -0.099f, -0.103f);
    public float openDuration = 1.0f;

    public float closeDuration = 1.0f;

    public float pickupDuration = 3.0f;
    public float putdownDuration = 3.0f;
    public float zoomDuration = 3.0f;

    public Mesh[] cardFronts;
    public Mesh[] cardBacks;

	private Quaternion frontDefaultRot;
    Quaternion cardDefaultRot;
    Vector3 cardDefaultPos;
    Transform cardDefaultParent;
	// Use this for initialization
	void Awake () {

        // The static counter is shared by all cards, so each card gets a distinct name suffix and
        // therefore distinct tween IDs.
        count+=1;

        
        gameObject.name = gameObject.name + count;
        front.localEulerAngles = closeEuler;

        // The int overload of Range excludes the upper bound, so idx is a valid index into
        // cardFronts; cardBacks needs at least as many entries, since the same index picks the
        // back.
        int idx = UnityEngine.Random.Range(0, cardFronts.Length);

        frontRenderer.GetComponent<MeshFilter>().mesh = cardFronts[idx];
        backRenderer.GetComponent<MeshFilter>().mesh = cardBacks[idx];

        wasOpen = false;
        open = false;

        text.renderer.enabled = false;
    }

    static int count = 0;

    public void SetLocalRotationPosition(Quaternion rot, Vector3 pos)
    {
        transform.localRotation = rot;
        transform.localPosition = pos;

        // Stored in world space because OnClose tweens the world rotation and position after
        // restoring this parent.
        cardDefaultRot = transform.rotation;
        cardDefaultPos = transform.position;
        cardDefaultParent = transform.parent;
    }

    public void TurnOn()
    {

    }

    public void TurnOff()
    {

    }

    public void SetMessage(string msg)
    {
        message = msg;
        text.SetText(message);
    }

    public bool open;
    bool wasOpen;
    bool isClosing;

    public void Open()
    {
        // Open is ignored until OnCloseFinish clears isClosing, so a returning card cannot be
        // picked up again mid-way.
        if (isClosing) return;

        KickStarter.playerInteraction.shouldUseHotspots = false;

        wasOpen = true;
        text.color = Color.clear;

        // Stops any leftover tweens of this card before new ones start.
        HOTween.Kill(gameObject.name + "Card");

        Transform cameraTransform = KickStarter.mainCamera.transform;
        // Parenting to the camera makes the following local tweens relative to the view.
        transform.parent = cameraTransform;

        Debug.Log("Open Card: " + gameObject);

        HOTween.To(transform, pickupDuration, new TweenParms()
				.Prop("localRotation", localCameraRotation)
				.Id(gameObject.name + "Card")
				.Ease(EaseType.EaseInOutSine));

        HOTween.To(transform, pickupDuration, new TweenParms()
				.Prop("localPosition", localCameraOffset)
				.Id(gameObject.name + "Card")
				.Ease(EaseType.EaseInOutSine)
                .OnComplete(OnArrived));
    }



    public void OnArrived()
    {
        Debug.Log("OnArrived: " + gameObject);
        
        text.renderer.enabled = true;

		HOTween.To(front, openDuration, new TweenParms()
				.Prop("localRotation", openEuler)
				.Id(gameObject.name + "Card")
                .Ease(EaseType.EaseInOutSine).OnComplete(OnOpened));
		
        // Fades the text in over the second half of the opening; with openDuration 1 it waits 0.5
        // s and then takes 0.5 s.
        HOTween.To(text, openDuration/2, new TweenParms()
                .Prop("color", Color.black)
                .Id(gameObject.name + "Card")
                .Delay(openDuration / 2));

    }

    public void OnOpened()
    {
        
        HOTween.To(transform, zoomDuration, new TweenParms()
			    .Prop("localPosition", zoomCameraOffset)
			    .Id(gameObject.name + "Card")
			    .Ease(EaseType.EaseInOutSine));

        UnityEngine.Analytics.Analytics.CustomEvent("WakingUpCard", new System.Collections.Generic.Dictionary<string, object>
        {
            { "Card", gameObject.name },
            { "Phase", "Open" },
            { "Time", Time.timeSinceLevelLoad }
        });
    }

    public void Close()
    {
        Debug.Log("Close Card: " + gameObject);

        wasOpen = false;
        isClosing = true;
        HOTween.Kill(gameObject.name + "Card");

        // With the defaults zoomDuration 3 and openDuration 1, the front starts closing at 1 s and
        // ends at 2 s, and the text fades from 1.5 s to 2 s, so it is gone before the card shuts;
        // the move back to localCameraOffset takes the full 3 s.
        HOTween.To(text, openDuration / 2, new TweenParms()
                .Prop("color", Color.clear)
                .Id(gameObject.name + "Card")
                .Delay((zoomDuration / 3) + openDuration / 2));

        HOTween.To(transform, zoomDuration, new TweenParms()
               .Prop("localPosition", localCameraOffset)
               .Id(gameObject.name + "Card")
               .Ease(EaseType.EaseInOutSine)
                .OnComplete(OnClose));


        HOTween.To(front, openDuration, new TweenParms()
                .Prop("localRotation", closeEuler)
                .Id(gameObject.name + "Card")
                .Ease(EaseType.EaseInOutSine)
                .Delay(zoomDuration / 3 ));
    }

    public void OnClose()
    {
        
        // Restores the slot as parent, then tweens back to the stored world pose.
        transform.parent = cardDefaultParent;

        HOTween.To(transform, pickupDuration, new TweenParms()
				.Prop("rotation", cardDefaultRot)
				.Id(gameObject.name + "Card")
				.Ease(EaseType.EaseInOutSine));

        HOTween.To(transform, pickupDuration, new TweenParms()
				.Prop("position", cardDefaultPos)
				.Id(gameObject.name + "Card")
				.Ease(EaseType.EaseInOutSine)
				.OnComplete(OnCloseFinish));

        UnityEngine.Analytics.Analytics.CustomEvent("WakingUpCard", new System.Collections.Generic.Dictionary<string, object>
        {
            { "Card", gameObject.name },
            { "Phase", "Close" },
            { "Time", Time.timeSinceLevelLoad }
        });

        text.renderer.enabled = false;
    }

    /// <summary>
    /// Ends the sequence: hotspots work again and Open is accepted again.
    /// </summary>
    public void OnCloseFinish()
    {
        KickStarter.playerInteraction.shouldUseHotspots = true;
        isClosing = false;
    }

}
