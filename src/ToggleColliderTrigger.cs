/*
 * Sets whether the target collider is solid (true or 1) or a trigger (false or 0). Any other int
 * only logs a warning.
 */
using UnityEngine;

public class ToggleColliderTrigger : MonoBehaviour {

    public Collider targetCollider;

    public void ToggleCollider(bool isCollider) {
        // Solid means not a trigger, so the flag is inverted.
        targetCollider.isTrigger = !isCollider;
    }

    public void ToggleCollider(int isCollider) {
        if (isCollider == 0) {
            ToggleCollider(false);
        } else if(isCollider == 1) {
            ToggleCollider(true);
        } else {
            Debug.LogWarning("Trying to toggle collider using an int not 0 or 1");
        }
    }
}
