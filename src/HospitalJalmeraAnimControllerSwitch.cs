/*
 * Swaps this object's Animator controller for one chosen from an inspector array by index, then
 * resets the "Laying" integer for index 0 or the "Dance" integer for index 1.
 */
using UnityEngine;

public class HospitalJalmeraAnimControllerSwitch : MonoBehaviour
{

    public RuntimeAnimatorController[] jalmeraAnimControllers;
    Animator jalmeraAnimator;


    void Awake()
    {
        jalmeraAnimator = GetComponent<Animator>();
    }
    public void SwitchAnimController(int controllerID)
    {
        if (jalmeraAnimator != null)
        {
            // The index must lie within the array, or the access throws.
            jalmeraAnimator.runtimeAnimatorController = jalmeraAnimControllers[controllerID];
            if (controllerID == 0)
            {
                jalmeraAnimator.SetInteger("Laying", 0);
                Debug.Log("setting jalmera anim to laying = 0");
            }
            else if (controllerID == 1)
            {
                jalmeraAnimator.SetInteger("Dance", 0);
            }
        }
    }
}
