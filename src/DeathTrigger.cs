/*
 * When a collider carrying an IKill component enters this 2D trigger, it is told to die, with this
 * trigger's GameObject passed to Kill.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class DeathTrigger : MonoBehaviour {
    public Transform spawnPoint;

    private void OnTriggerEnter2D(Collider2D other) {
        // check for kill interface
        IKill kill = (IKill)other.GetComponent(typeof(IKill));
        if (kill != null) {
            kill.Kill(gameObject);
        }
    }
}
