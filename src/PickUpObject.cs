/*
 * Lets the player click a rigidbody within two units under the mouse, hold it kinematic in front
 * of this object while Fire1 is down, and release it when Fire1 goes up. Each pickup and drop is
 * announced by SendMessage to the item and to the QuestManager object found at Start.
 * PutItemOnHead changes the release behaviour so the item is kept after the button goes up, and
 * OnStumble drops the item with a small push.
 */
using UnityEngine;

public class PickUpObject : MonoBehaviour
{
	
	private Transform myTransform;
	
	public bool hasBody;
	public string tagFilter = string.Empty;
	public GameObject questManager;
	
	public Vector3 pickUpOffset = Vector3.forward;
	public Vector3 pickUpAngles = Vector3.zero;
	
	public Vector3 headOffset = new Vector3(0f, 0.7f, 0.1f);
	
	Vector3 targetPos = Vector3.zero;
	Quaternion targetRot = Quaternion.identity;
	public Transform target;
	RaycastHit hit = new RaycastHit();
	
	public bool shouldDropOnButtonUp = true;
	
	private bool isOnHead;
	
	float holdingTimer;
	
	void Awake(){
		myTransform = transform;
	}
	
	void Start(){
		questManager = GameObject.Find("QuestManager");
	}
	
	public void PutItemOnHead(){
		shouldDropOnButtonUp = false;
		pickUpOffset = headOffset;
		holdingTimer = 0f;
		isOnHead = true;
		
		gameObject.SendMessage("OnPutItemOnHead", target, SendMessageOptions.DontRequireReceiver);
	}
	
	void OnStartFollowing(){
	
		if (target != null){
		}
	
	}
	
	void OnStumble(){
		if (target != null){
			Debug.Log("OnStumble");
			shouldDropOnButtonUp = true;
			target.SendMessage("ShouldBreak", SendMessageOptions.DontRequireReceiver);
			target.GetComponent<Rigidbody>().AddForce(myTransform.forward.normalized * 3f);
			
			DropContainer();
		}
	}
	
	void Update()
	{	
		
		if (!hasBody){
			
			if (Input.GetButtonDown("Fire1")){
				if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit, 2f))
				{
					if (hit.rigidbody) print(hit.rigidbody.name);
					// With an empty tagFilter any rigidbody qualifies; otherwise the hit object's
					// tag must equal tagFilter.
					bool canPickUp = hit.rigidbody && hit.transform.CompareTag(tagFilter);
					if (tagFilter == string.Empty) canPickUp = (hit.rigidbody != null);
					if (canPickUp)
					{
						hasBody = true;
						holdingTimer = 0f;
						target = hit.transform;
						// Kinematic so physics does not fight the position HoldContainer sets each
						// frame; DropContainer turns this back off.
						target.GetComponent<Rigidbody>().isKinematic = true;
						target.SendMessage("OnPickUp", SendMessageOptions.DontRequireReceiver);
						
						if (questManager) questManager.SendMessage("OnPickUp", target, SendMessageOptions.DontRequireReceiver);
						else Debug.LogWarning("WARN ::::: Couldn't find QuestManager");
						
					}
				}
			}
	
		}
		
		if (hasBody){
			
			if (Input.GetButton("Fire1")){
				HoldContainer();
			}else{
			
				// After PutItemOnHead, releasing the button keeps holding, so the item stays until
				// OnStumble drops it.
				if (shouldDropOnButtonUp) DropContainer();
				else HoldContainer();
			}
			
		}
		
	}
	
	void HoldContainer(){
		// The offset is in this object's local frame, so it follows its facing, while pickUpAngles
		// is applied as a world rotation.
		targetPos = myTransform.position + myTransform.TransformDirection(pickUpOffset);
		targetRot = Quaternion.Euler(pickUpAngles);
		
		holdingTimer += Time.deltaTime;
		
		// Once on the head, the position is only pulled in during the first second; after that the
		// item is left where it is.
		if (!isOnHead || holdingTimer <= 1f) {
			if ((targetPos - target.position).magnitude < 0.4f){
				target.position = targetPos;
			}else{
				// holdingTimer doubles as the Lerp factor, so the pull starts gentle and becomes a
				// full snap once the item has been held for one second; within 0.4 units it snaps
				// at once.
				target.position = Vector3.Lerp(target.position, targetPos, holdingTimer);
			}
		}
		
		target.rotation = Quaternion.Slerp(target.rotation, targetRot, holdingTimer);
	}
	
	void DropContainer(){
		
		hasBody = false;
		isOnHead = false;
		target.GetComponent<Rigidbody>().isKinematic = false;
		target.SendMessage("OnDrop", SendMessageOptions.DontRequireReceiver);
		
		if (questManager) questManager.SendMessage("OnDrop", target, SendMessageOptions.DontRequireReceiver);
		else Debug.LogWarning("WARN ::::: Couldn't find QuestManager");
		
		
		target = null;
	}
	
}
