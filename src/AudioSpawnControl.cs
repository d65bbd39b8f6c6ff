/*
 * Test spawner that clones each template object when Fire2 or C is pressed and lays the clones out
 * in a grid. It clears each clone's ManagedSound clip and shows the number of ManagedSound
 * components under ManagedSoundObjects.
 */
using UnityEngine;

public class AudioSpawnControl : MonoBehaviour
{

    public GameObject[] objectsToDuplicate;
    float x = 0f;
    float y = 0f;

    int objectCount = 0;


    // Use this for initialization
    void Start() { GetCount(); }

    // Update is called once per frame
    void Update()
    {
        // if the fire button is down

        if (Input.GetButtonDown("Fire2") || Input.GetKeyDown(KeyCode.C))
        {
            if(objectsToDuplicate.Length > 0)
            {
                // x steps by 2 up to 14. Going past 14 starts a new row with y 2 lower and x back
                // at 0, so one batch goes to 2, 4 … 14 and then the next row.
                x += 2f;
                if (x > 14f)
                {
                    y -= 2f;
                    x = 0f;
                }

                foreach(var obj in objectsToDuplicate)
                {
                    GameObject go = Instantiate(obj, obj.transform.position, obj.transform.rotation) as GameObject;
                    go.transform.parent = obj.transform.parent;
                    // Each template needs a ManagedSound component for this line.
                    go.GetComponent<ManagedSound>().source.clip = null;
                    go.transform.Translate(transform.right * x);
                    go.transform.Translate(transform.forward * y);
                    GetCount();
                }


            }
        }
    }

    void OnGUI()
    {
        GUILayout.TextField("ManagedSound Object Count = " + objectCount);
    }

    void GetCount()
    {
        GameObject go = GameObject.Find("ManagedSoundObjects");
        if (go != null)
        {
            ManagedSound[] managedSoundObjects = go.GetComponentsInChildren<ManagedSound>();
            objectCount = managedSoundObjects.Length;
        }
    }
}
