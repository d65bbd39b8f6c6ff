/*
 * Moves fog start and end distances, fog colour and the main camera's background colour toward set
 * targets, each in its own coroutine started by name. Each lerp eases with t to the power 0.75 and
 * ends by snapping to its exact target. NewLerpNearFar and RestoreOldNearFar swap the near and far
 * targets between the configured values and the fog distances seen at the last NewLerpNearFar, so
 * the fog can be pushed out and brought back.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class FogControl : MonoBehaviour
{
    public bool lerpColor = false;
    public bool lerpNear = false;
    public bool lerpFar = false;
    public bool lerpSky = false;

    public float nearTime = 1f;
    public float farTime= 1f;
    public float colorTime= 1f;
    public float skyTime = 1f;

    public float nearTo = 10f;
    public float farTo = 100f;
    public Color colorTo = Color.white;
    public Color skyTo = Color.white;

    private float prevNearTo;
    private float prevFarTo;
    private float savedNearTo;
    private float savedFarTo;
    private bool restored = false;



    public void TurnOn() {
        if (lerpNear) {
            StopCoroutine("LerpNear");
            StartCoroutine("LerpNear");
        }
        if (lerpFar) {
            StopCoroutine("LerpFar");
            StartCoroutine("LerpFar");
        }
        if (lerpColor) {
            StopCoroutine("LerpColor");
            StartCoroutine("LerpColor");
        }
        if (lerpSky) {
            StopCoroutine("LerpSky");
            StartCoroutine("LerpSky");
        }
    }

    /// <summary>
    /// Stops all four lerps, leaving the fog wherever it was mid-change.
    /// </summary>
    public void TurnOff() {
        StopCoroutine("LerpNear");
        StopCoroutine("LerpFar");
        StopCoroutine("LerpColor");
        StopCoroutine("LerpSky");
    }




    IEnumerator LerpNear() {
        float t = 0f;
        float nearFrom = RenderSettings.fogStartDistance;
        if (nearTime > 0f) {
            while (t <= 1f) {
                t += Time.deltaTime / nearTime;
                // The 0.75 power front-loads the change: at t 0.5 the fog is about 59% of the way
                // there. t can pass 1 on the last step, which Lerp clamps.
                RenderSettings.fogStartDistance = (Mathf.Lerp(nearFrom, nearTo, Mathf.Pow(t, 0.75f)));
                yield return null;
            }
        }
        // This is also the only step taken when nearTime is 0 or less, so the change is then
        // instant.
        RenderSettings.fogStartDistance = nearTo;
        yield break;
    }




    IEnumerator LerpFar() {
        float t = 0f;
        float farFrom = RenderSettings.fogEndDistance;
        if (farTime > 0f) {
            while (t <= 1f) {
                t += Time.deltaTime / farTime;
                RenderSettings.fogEndDistance = (Mathf.Lerp(farFrom, farTo, Mathf.Pow(t, 0.75f)));
                yield return null;
            }
        }
        RenderSettings.fogEndDistance = farTo;
        yield break;
    }


    IEnumerator LerpColor() {
        float t = 0f;
        Color colorFrom = RenderSettings.fogColor;
        if (colorTime > 0f) {
            while (t <= 1f) {
                t += Time.deltaTime / colorTime;
                RenderSettings.fogColor = (Color.Lerp(colorFrom, colorTo, Mathf.Pow(t, 0.75f)));
                yield return null;
            }
        }
        RenderSettings.fogColor = colorTo;
        yield break;
    }

       IEnumerator LerpSky() {
        float t = 0f;
        Color colorFrom = Camera.main.backgroundColor;
        if (skyTime > 0f) {
            while (t <= 1f) {
                t += Time.deltaTime / skyTime;
                Camera.main.backgroundColor = (Color.Lerp(colorFrom, skyTo, Mathf.Pow(t, 0.75f)));
                yield return null;
            }
        }
        Camera.main.backgroundColor = skyTo;
        yield break;
    }




public void NewLerpNearFar() {
    if (restored) {
        nearTo = savedNearTo;
        farTo = savedFarTo;
        restored = false;
    }
    StopCoroutine ("LerpNear");
    StopCoroutine ("LerpFar");
    // Recorded before the new lerps start, so a later RestoreOldNearFar returns to these; until
    // this runs once they are 0.
    prevNearTo = RenderSettings.fogStartDistance;
    prevFarTo = RenderSettings.fogEndDistance;
    StartCoroutine ("LerpNear");
    StartCoroutine ("LerpFar");
}

public void RestoreOldNearFar() {
    if (!restored) {
        // Saves the configured targets only on the first restore in a row, so repeated restores do
        // not overwrite them with the previous values.
        savedNearTo = nearTo;
        savedFarTo = farTo;
        restored = true;
    }
    StopCoroutine ("LerpNear");
    StopCoroutine ("LerpFar");
    nearTo = prevNearTo;
    farTo = prevFarTo;
    StartCoroutine ("LerpNear");
    StartCoroutine ("LerpFar");
}

}
