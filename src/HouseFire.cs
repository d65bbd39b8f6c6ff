/*
 * Turns on each object in fires, in array order. For each one it enables the renderer and plays
 * any child ManagedSound, then waits timeBetweenFlames seconds before the next.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class HouseFire : MonoBehaviour 
{
    public GameObject[] fires;
    public float timeBetweenFlames = 0.5f;

    public void Interact(){
        // Each call starts a new coroutine, so repeated calls run overlapping ignition passes.
        StartCoroutine("doIgnite");    
    }

    public IEnumerator doIgnite()
    {
        for(int i = 0; i < fires.Length; i++){
            fires[i].SetActive(true);
            fires[i].GetComponent<Renderer>().enabled = true;

            ManagedSound fireSound = fires[i].GetComponentInChildren<ManagedSound>();
            if(fireSound != null)
            {
                fireSound.PlayAndFade(0.3f);
            }
            yield return new WaitForSeconds(timeBetweenFlames);
        }
    }
}
