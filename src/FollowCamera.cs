/*
 * Each frame while isOn, moves this object to the main camera's position, or only to its
 * horizontal position when shouldFollowY is false.
 */
using UnityEngine;

public class FollowCamera : MonoBehaviour {

    private Transform myTransform;
    public bool isOn;
    public bool shouldFollowY = true;

	void Start () {
        myTransform = transform;
        isOn = true;
	}

    public void TurnOn()
    {
        isOn = true;
    }

    public void TurnOff()
    {
        isOn = false;
    }

	// Update is called once per frame
	void Update () 
    {
        if (isOn == false)
            return;

        if (shouldFollowY == true)
        {
            myTransform.position = Camera.main.transform.position;
        }
        else
        {
            // Keeps this object's own height while tracking camera X and Z.
            Vector3 cp = Camera.main.transform.position;
            myTransform.position = new Vector3(cp.x, myTransform.position.y, cp.z);
        }
	}
}
