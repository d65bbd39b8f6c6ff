/*
 * Turns shadow casting on or off together for every skinned mesh renderer in the assigned array,
 * and logs each renderer it changes.
 */
using UnityEngine;

public class SkinnedMeshRendererShadows : MonoBehaviour {



    public SkinnedMeshRenderer[] renderers;


	public void TurnOnShadows()
    {

        // An unassigned (null) array throws here; an empty array does nothing.
        foreach (var r in renderers)
        {
            r.castShadows = true;
            Debug.Log("TurnOnShadows: " + r);
        }

    }

    public void TurnOffShadows()
    {

        foreach (var r in renderers)
        {
            r.castShadows = false;
            Debug.Log("TurnOffShadows: " + r);
        }

    }





}
