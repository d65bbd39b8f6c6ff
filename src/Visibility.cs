/*
 * Each LateUpdate stores in isVisible whether this object's position is inside the main camera's
 * viewport margins and not behind a Wall-layer collider. It uses the same test as
 * TagMonitor.ObjectInView, applied to its own cached transform.
 */
using UnityEngine;

public class Visibility : MonoBehaviour
{
    Transform myTransform;
    public bool isVisible;

    float minViewport = 0.015f;
    float maxViewport = 0.985f;

    // Use this for initialization
    void Start()
    {
        myTransform = this.transform;
    }


    private void LateUpdate()
    {
        isVisible = IsTransformInView();
    }


    private bool IsTransformInView()
    {
        Vector3 v3 = Camera.main.WorldToViewportPoint(myTransform.position);

        // The margins run from 0.015 to 0.985 on x and y, and z > 0 requires the point to be in
        // front of the camera.
        if (v3.x >= minViewport && v3.x <= maxViewport && v3.y >= minViewport && v3.y <= maxViewport && v3.z > 0)
        {
            Ray checkRay = Camera.main.ViewportPointToRay(v3);


            RaycastHit[] hit = Physics.RaycastAll(checkRay, Mathf.Infinity, 1 << LayerMask.NameToLayer("Wall"));

			if (hit.Length > 0) {

                RaycastHit foundHit = hit[0];
                bool foundTarget = false;
                // The nearest hit that is not tagged Zone becomes the blocker; if all
                // hits are Zones, the object stays visible.
                for(int i = 0; i < hit.Length; i++)
                {
                    if(hit[i].collider.CompareTag("Zone") == false && (!foundTarget || hit[i].distance < foundHit.distance))
                    {
                        foundHit = hit[i]; // assign it
                        foundTarget = true;
                    }
                }

                if (foundTarget)
                {
                    // Example: a wall point 3 units from the camera and an object 5 units away
                    // make isVisible false.
                    float disObject = Vector3.Distance(myTransform.position, Camera.main.transform.position);
                    float disWall = Vector3.Distance(foundHit.point, Camera.main.transform.position);
                    // check to see if the wall blocks the camera (*eh, not quite but go with it)
                    if (disWall < disObject)
                    {
                        // a wall blocks the camera from the object, so
                        // the object is not in view
                        return false;
                    }		
                    return true; // objects in the way don't care
                }
                else
                    return true;
			}

			return true;


        }
        return false;
    }
}
