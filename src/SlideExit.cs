/*
 * Chooses between two exit animations at random, sends the choice to this object's Animator, and
 * stores it in the Adventure Creator global variable labelled "Park_slideExit".
 */
using UnityEngine;

/// <summary>
/// add script to startPoint to animate exit with end point cutscene
/// </summary>
public class SlideExit : MonoBehaviour
{
    public int slideExitChoice;

    public void DoSlideExit()
    {
        // Random.Range(0, 3) returns 0, 1 or 2, so the choice is 1 two thirds of the time and 0
        // one third of the time.
        slideExitChoice = Random.Range(0, 3) > 0 ? 1 : 0;
        GetComponent<Animator>().SetInteger("slideExit", slideExitChoice);
        AC.RuntimeVariables vars = AC.KickStarter.runtimeVariables;

        foreach (var v in vars.globalVars)
        {
            // Only the first variable with this label is set; if no variable has it, the choice is
            // not stored.
            if (v.label.Equals("Park_slideExit"))
            {
                AC.RuntimeVariables.SetIntegerValue(v.id, slideExitChoice);
                Debug.Log("found slide exit variable: " + slideExitChoice);
                break;
            }
        }

    }

}
