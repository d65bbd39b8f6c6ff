/*
 * An item icon with the same isActive and isVisible flags as the hotspot classes, but it builds
 * its own GUITexture in Start. While both flags are true, OnGUI also draws the icon's texture near
 * the bottom-right corner. Activate also enables the first receiver object and remembers it.
 * moveToNextObject swaps positions with that object, so Activate must run before it.
 */
using UnityEngine;

public class InteractWithItem : MonoBehaviour {

    public GameObject[] receivers;
    public Texture iconImage;
    public bool isVisible;
    public bool isActive = true;
    private GUITexture icon;

    private GameObject interactable;
    private bool guiDrawn = false;
    private bool objectMoving = false;    
    private bool buttonHeld = false;
    
    void OnEnable() {
		// Before Start has run, icon is null, so the first enable does nothing; Start applies the
		// flags instead.
		if(icon != null) {
			if(isActive && isVisible) {
				icon.gameObject.SetActive (true);
			}
			else {
				icon.gameObject.SetActive (false);
			}
		}		
	}

	void OnDisable() {
		if(icon != null) {
			icon.gameObject.SetActive (false);
		}
	}

    public void Show() {

		isVisible = true;
		
		if(icon != null) {
			icon.gameObject.SetActive(true);
		}
		
	}
	
	public void Hide() {

		isVisible = false;
		
		if(icon != null) {
			icon.gameObject.SetActive (false);
		}
		
	}
	
	public void Activate() {

		isActive = true;

		Show();

        // Only the first receiver is used, and receivers must have at least one entry for Activate
        // to work.
        interactable = receivers[0];
        interactable.gameObject.SetActive(true);
        
    }
	
	public void Deactivate() {

		isActive = false;
		
		Hide();
	}
    
	void Start()
    {
        GameObject iconGameObject = new GameObject("GUI" + gameObject.name);
        // Zero x and y scale leaves the GUITexture with no screen-relative size, and no pixelInset
        // is set.
        iconGameObject.transform.localScale = Vector3.forward;
        iconGameObject.transform.parent = gameObject.transform.parent;

        GUITexture iconInst = iconGameObject.AddComponent<GUITexture>();

		iconInst.texture = iconImage;

		icon = iconInst;

		// Starts hidden unless both flags are true.
		if(!isActive || !isVisible) {
			iconGameObject.SetActive(false);
		}
		
    }
    
    void OnGUI () {
        if (isActive && isVisible)
        {
            // GUI coordinates run down from the top, so this rect starts 100 pixels from the right
            // edge and 50 pixels above the bottom, at the texture's own size. On a 1920x1080
            // screen it starts at (1820, 1030).
            GUI.DrawTexture(new Rect(Screen.width - 100, Screen.height - 50, icon.texture.width, icon.texture.height), icon.texture);
            if (!guiDrawn)
            {
                    // guiDrawn limits the log to the first frame the texture is drawn.
                    guiDrawn = true;
                    Debug.Log("GUI Should be drawn!");
            }
        }
    }
    
    void LateUpdate()
    {
    }
    
    private void moveToNextObject()
    {
        objectMoving = true;
        Vector3 oldPosition = gameObject.transform.position;
        Vector3 newPosition = interactable.gameObject.transform.position;

        // The two positions are swapped directly within one call, so objectMoving is true only
        // while this method runs.
        interactable.gameObject.transform.position = oldPosition; // this is instantaneous
        gameObject.transform.position = newPosition;

        objectMoving = false;
    }
}
