/*
 * On Awake, this either moves this object under `parent`, or takes `child` (the original or a
 * fresh copy) under this object, and can then deactivate the whole resulting tree. `parent` wins
 * when both are set, and the child branch runs only when `parent` is null.
 */
using UnityEngine;

public class ParentObject : MonoBehaviour {
	
	public Transform parent;
	public Transform child;
	private Transform oldChild;
	public bool shouldSetLocalPositionAfterParent;
	public Vector3 localPosition;
	
	public bool shouldInActiveOnAwake;
	public bool shouldParentOnAwake = true;
	
	public bool resetTransform = false;
	public bool duplicateChild = false;
	
	public bool resetTransformToChildBeforeParent; 
	
	/// <summary>
	/// Parenting runs before deactivation. With `parent` set, the deactivation starts at the new
	/// parent and so also reaches this object, which is now below it.
	/// </summary>
	void Awake(){
		if (shouldParentOnAwake) Parent();
		if (shouldInActiveOnAwake) InActive();
	}
	
	/// <summary>
	/// Calls SetActive on every object in the tree rooted at `go`, depth first, not only on the
	/// root.
	/// </summary>
	public void SetActiveRecursively(GameObject go, bool active){
		go.SetActive(active);
		foreach (Transform child in go.transform){
			SetActiveRecursively(child.gameObject, active);
		}
	}
	
	public void InActive(){
		if (parent != null) SetActiveRecursively(parent.gameObject, false);
		else if (child != null) SetActiveRecursively(child.gameObject, false);
	}
	
	
	public void Parent(){
		
				if (parent != null) {
					this.transform.parent = parent;
					if (shouldSetLocalPositionAfterParent) transform.localPosition = localPosition;
				}
				else if (child != null) {
					
					if (duplicateChild){
						Transform newChild = Instantiate (child) as Transform;
						newChild.parent = transform;
						if (resetTransform){
							newChild.transform.localPosition = Vector3.zero;
							newChild.transform.localRotation = Quaternion.identity;
						}
						
						// Only the copy is deactivated here; when `parent` is null, Awake's
						// InActive call afterwards deactivates the original `child` tree as well.
						if (shouldInActiveOnAwake) SetActiveRecursively(newChild.gameObject, false);
						
					}else{
						// Moves this object onto the child's world position with identity rotation
						// before attaching, so the child ends up with a local position of zero
						// while keeping its world pose.
						if (resetTransformToChildBeforeParent){
							this.transform.position = child.transform.position;
							this.transform.rotation = Quaternion.identity;
						}
						child.parent = transform;
						
						if (resetTransform){
							child.transform.localPosition = Vector3.zero;
							child.transform.localRotation = Quaternion.identity;
						}
					}
					
				}
	}	


}
