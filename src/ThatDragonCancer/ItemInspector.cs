/*
 * Lets the player pick up a tagged item in view with E, float it in front of the main camera, spin
 * it with WASD and drop it with a second E press. Start caches every active object tagged
 * "InspectableItem" once. Update toggles between picking and dropping on each fresh E press and
 * otherwise calls holdObject every frame while an item is held. Picking turns off the item's
 * gravity and CameraLook control, and dropping turns both back on. While the item is held, a zoom
 * value based on the frustum height recorded at pickup sets how far along the screen-centre ray
 * the item is pulled.
 */
using UnityEngine;

namespace ThatDragonCancer{
    public class ItemInspector : MonoBehaviour {

        public GameObject playerCam;
        /// <summary>
        /// Filled only in Start, so items tagged or activated later can never be picked.
        /// </summary>
        GameObject[] pickableObjects;
        Ray playerAim;
        GameObject objectHeld;
        GameObject objectHeldChild; //in case there is a child that needs to be turned to face the player
        bool isObjectHeld;
        bool tryingToPickUp;

        Plane[] planes;
        float initHeightAtDist;
        bool dzEnabled = false;
        InteractWithItem[] interactables;
        /// <summary>
        /// Set on an E press and cleared only on E release, so one press toggles pick or drop once.
        /// </summary>
        bool buttonHeld = false;

        // Use this for initialization
        void Start() {
            isObjectHeld = false;
            tryingToPickUp = false;
            objectHeld = null;
            this.pickableObjects = GameObject.FindGameObjectsWithTag("InspectableItem");
            planes = GeometryUtility.CalculateFrustumPlanes(Camera.main);
        }

        // Update is called once per frame
        void Update() {
            if (tryingToPickUp) {
                return;
            }

            if (!buttonHeld && Input.GetKeyDown(KeyCode.E))
            {
                buttonHeld = true;

                if (!isObjectHeld) {
                    tryPickObject();
                } else {
                    Debug.Log("Object " + objectHeld.transform.name + " has been dropped");
                    isObjectHeld = false;
                    // The velocity last set by holdObject is kept, so the dropped item drifts on
                    // under physics.
                    objectHeld.GetComponent<Rigidbody>().useGravity = true;
                    Camera.main.GetComponent<CameraLook>().canControl = true;
                }
            }
            else
            {
                // Runs only in this branch, so the held item is not moved on the frame E is
                // pressed.
                if (isObjectHeld) holdObject();

                if (Input.GetKeyUp(KeyCode.E))
                {
                    buttonHeld = false;
                }
            }

        }

        void tryPickObject() {
            tryingToPickUp = true;
            // One ray goes through the screen centre and four go 0.01 viewport units off it
            // diagonally, which widens the pick target. With no maximum distance each cast has
            // unlimited range.
            Ray ray1 = Camera.main.ViewportPointToRay(new Vector3(0.5f, 0.5f, 0));
            Ray ray2 = Camera.main.ViewportPointToRay(new Vector3(0.49f, 0.51f, 0));
            Ray ray3 = Camera.main.ViewportPointToRay(new Vector3(0.51f, 0.51f, 0));
            Ray ray4 = Camera.main.ViewportPointToRay(new Vector3(0.51f, 0.49f, 0));
            Ray ray5 = Camera.main.ViewportPointToRay(new Vector3(0.49f, 0.49f, 0));

            //for debugging purposes, shows quick ray in the scene when checking for objects
            Debug.DrawRay(ray1.origin, ray1.direction * 10, Color.red, 2f, false);
            Debug.DrawRay(ray2.origin, ray2.direction * 10, Color.red, 2f, false);
            Debug.DrawRay(ray3.origin, ray3.direction * 10, Color.red, 2f, false);
            Debug.DrawRay(ray4.origin, ray4.direction * 10, Color.red, 2f, false);
            Debug.DrawRay(ray5.origin, ray5.direction * 10, Color.red, 2f, false);

            //shoot five rays - one from center, four just around it

            RaycastHit hit1;
            Physics.Raycast(ray1, out hit1);
            RaycastHit hit2;
            Physics.Raycast(ray2, out hit2);
            RaycastHit hit3;
            Physics.Raycast(ray3, out hit3);
            RaycastHit hit4;
            Physics.Raycast(ray4, out hit4);
            RaycastHit hit5;
            Physics.Raycast(ray5, out hit5);

            // The first cached object in array order that matches any hit wins, not the nearest
            // one. A hit on a child's collider does not match its tagged parent.
            foreach (GameObject go in pickableObjects) {

                if ((hit1.collider != null && go == hit1.collider.gameObject) || (hit2.collider != null && go == hit2.collider.gameObject) ||
                        (hit3.collider != null && go == hit3.collider.gameObject) || (hit4.collider != null && go == hit4.collider.gameObject) ||
                        (hit5.collider != null && go == hit5.collider.gameObject)) {

                    Debug.Log("Object " + go.transform.name + " is being held");
                    isObjectHeld = true;
                    objectHeld = go;
                    objectHeld.GetComponent<Rigidbody>().useGravity = false;
                    objectHeld.GetComponent<Rigidbody>().velocity = Vector3.zero;
                    objectHeld.GetComponent<Rigidbody>().angularVelocity = Vector3.zero;
                    // Turns the item's forward axis toward the camera once, at pickup.
                    objectHeld.transform.LookAt(Camera.main.transform);
                    Camera.main.GetComponent<CameraLook>().canControl = false;
                    StartDZ(); //dynamic zoom

                    // Only the first InteractWithItem found under the item is activated.
                    interactables = objectHeld.GetComponentsInChildren<InteractWithItem>();
                    if (interactables.Length > 0) {
                        interactables[0].Activate();
                    }

                    break;
                }

            }

            tryingToPickUp = false;

        } //end tryPickObject

        void StartDZ() {
            float distanceFromCam = Vector3.Distance(Camera.main.transform.position, objectHeld.transform.position);
            // The height recorded here is held fixed, so holdObject can turn the item's current
            // distance back into an equivalent field of view.
            initHeightAtDist = FrustumHeightAtDistance(distanceFromCam);
            dzEnabled = true;
        }

        void StopDZ() {
            dzEnabled = false;
        }


        float FrustumHeightAtDistance(float distance) {
            // Example: with a 60 degree FOV at distance 2, the height is 2*2*tan(30°) ≈ 2.31.
            return 2.0f * distance * Mathf.Tan(Camera.main.fieldOfView * 0.5f * Mathf.Deg2Rad);
        }


        float FOVForHeightAndDistance(float height, float distance) {
            // Inverse of FrustumHeightAtDistance: a height of 2.31 at distance 2 gives 60°, so at
            // the pickup distance refFOV equals the camera FOV.
            return 2.0f * Mathf.Atan(height * 0.5f / distance) * Mathf.Rad2Deg;
        }


        void holdObject() {
            // Gives 90 degrees per second regardless of frame rate.
            float rotationSensitivity = Time.deltaTime * 90;

            // With zoom off, the target is 100/150 ≈ 0.67 units ahead. With zoom on, it is a
            // feedback loop: from distance 2 at 60° the target is 0.4, and as the item nears,
            // refFOV grows (about 142° at 0.4, target ≈ 0.95) until distance and target agree.
            float refFOV = 100;
            Ray ray = Camera.main.ViewportPointToRay(new Vector3(0.5f, 0.5f, 0));

            if (dzEnabled) {
                float distanceFromCam = Vector3.Distance(Camera.main.transform.position, objectHeld.transform.position);
                refFOV = FOVForHeightAndDistance(initHeightAtDist, distanceFromCam);
            }

            float distanceFraction = (refFOV / 150);
            // First move object to proper position
            Vector3 baseHeldPosition = Camera.main.transform.position + ray.direction * distanceFraction;

            Vector3 currentPosition = objectHeld.transform.position;


            // Velocity is proportional to the gap with a gain of 10, so an item 0.5 units off
            // moves at 5 units per second and eases in as it arrives.
            objectHeld.GetComponent<Rigidbody>().velocity = (baseHeldPosition - currentPosition) * 10;

            Vector3 dirToRotate;
            // The four checks are independent, so opposite keys held together cancel. Rotate uses
            // local axes by default, so spins follow the item's current orientation.
            if (Input.GetKey(KeyCode.A)) {
                Debug.Log("Object is being rotated by A");
                dirToRotate = Vector3.up;
                objectHeld.transform.Rotate(dirToRotate * rotationSensitivity);
            }
            if (Input.GetKey(KeyCode.D)) {
                Debug.Log("Object is being rotated by D");
                dirToRotate = Vector3.down;
                objectHeld.transform.Rotate(dirToRotate * rotationSensitivity);
            }
            if (Input.GetKey(KeyCode.W)) {
                Debug.Log("Object is being rotated by W");
                dirToRotate = Vector3.left;
                objectHeld.transform.Rotate(dirToRotate * rotationSensitivity);
            }
            if (Input.GetKey(KeyCode.S)) {
                Debug.Log("Object is being rotated by S");
                dirToRotate = Vector3.right;
                objectHeld.transform.Rotate(dirToRotate * rotationSensitivity);
            }
        } //end holdObject

    } //end class ItemInspector
}
