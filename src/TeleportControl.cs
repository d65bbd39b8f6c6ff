/*
 * Moves the assigned player to each spot in turn, copying both position and rotation, whenever
 * Fire1 or the T key is pressed.
 */
using UnityEngine;

public class TeleportControl : MonoBehaviour {

    public GameObject player;
    public Transform[] teleportSpots;
    private int index = 0;

    void Update() {
        if (player != null) {
            if (Input.GetButtonDown("Fire1") || Input.GetKeyDown("t")) {

                if (teleportSpots.Length > 0) {
                    player.transform.position = teleportSpots[index].position;
                    player.transform.rotation = teleportSpots[index].rotation;
                    // The index wraps to the first spot after the last one, so with three spots
                    // the visits go 0, 1, 2, 0.
                    if (index < (teleportSpots.Length - 1)) {
                        index++;
                    } else {
                        index = 0;
                    }
                }
            }
        }
    }
}
