/*
 * An Adventure Creator action that sets one float shader property on every material of the
 * MeshRenderers under one GameObject or a list of them. With duration above 0, it collects the
 * distinct shared materials and tweens the property to floatPropertyValue with HOTween. Otherwise
 * SetMaterialsRecursively walks the hierarchy and sets the value at once. Both paths change shared
 * materials, so every renderer sharing a material sees the change, and Run returns 0 without
 * waiting for a tween.
 */
using UnityEngine;
using System.Collections.Generic;
using AC;

using Holoville.HOTween;
using Holoville.HOTween.Core;
using Holoville.HOTween.Plugins;

[System.Serializable]
public class ActionSYSAZASetMaterialFloat : Action
{
    public GameObject obToAffect;
    public GameObject[] obsToAffect;

    public string floatProperty;
    public float floatPropertyValue;
    public float duration;

    public bool isMultiple;

    public ActionSYSAZASetMaterialFloat() { isDisplayed = true; title = "SYSAZA: Set Float Material Property Recursively"; }

    /// <summary>
    /// Visits go and all its descendants depth-first, setting the property on each non-null shared
    /// material of a MeshRenderer. Other renderer types are left untouched.
    /// </summary>
    public void SetMaterialsRecursively(GameObject go)
    {
        MeshRenderer meshrend = go.GetComponent<MeshRenderer>();

        if (meshrend != null)
        {
            Material[] meshMats = meshrend.sharedMaterials;

            for (int i = 0; i < meshMats.Length; i++)
            {
                if (meshMats[i] != null) meshMats[i].SetFloat(floatProperty, floatPropertyValue);
            }
            meshrend.sharedMaterials = meshMats;
        }

        foreach (Transform child in go.transform)
        {
            SetMaterialsRecursively(child.gameObject);
        }
    }

    public override float Run()
    {
        // A duration of 0 or less takes the immediate path in the else branch.
        if (duration > 0)
        {
            List<Material> mats = new List<Material>();
            List<MeshRenderer> meshRenderers = new List<MeshRenderer>();

            if (isMultiple)
            {
                for (int i = 0; i < obsToAffect.Length; i++)
                {
                    // In multiple mode null entries are skipped, while single mode below uses
                    // obToAffect directly and needs it assigned.
                    if (obsToAffect[i] == null) continue;
                    if (obsToAffect[i].GetComponent<MeshRenderer>() != null)
                    {
                        meshRenderers.Add(obsToAffect[i].GetComponent<MeshRenderer>());
                    }
                    // GetComponentsInChildren includes the object itself, so its own renderer is
                    // listed twice. The Contains check below keeps each material only once.
                    meshRenderers.AddRange(obsToAffect[i].GetComponentsInChildren<MeshRenderer>());
                }

                foreach (MeshRenderer meshRenderer in meshRenderers)
                {
                    foreach (Material material in meshRenderer.sharedMaterials)
                    {
                        if (!mats.Contains(material))
                        {
                            mats.Add(material);
                        }
                    }
                }
            }
            else
            {
                if (obToAffect.GetComponent<MeshRenderer>() != null)
                {
                    meshRenderers.Add(obToAffect.GetComponent<MeshRenderer>());
                }
                meshRenderers.AddRange(obToAffect.GetComponentsInChildren<MeshRenderer>());
                foreach (MeshRenderer meshRenderer in meshRenderers)
                {
                    foreach (Material material in meshRenderer.sharedMaterials)
                    {
                        if (!mats.Contains(material))
                        {
                            mats.Add(material);
                        }
                    }
                }
            }

            // Stops every running tween with this id, from any instance of the action, before new
            // ones start, so a repeat does not leave two tweens driving the same material.
            HOTween.Kill("ActionSetMaterialFloat");

            foreach (Material mat in mats)
            {
                // Each material gets its own tween from its current value to floatPropertyValue
                // over duration seconds, with sine ease-in-out. PlugSetFloat's Property call names
                // floatProperty as the shader float to tween.
                HOTween.To(mat, duration, new TweenParms().Id("ActionSetMaterialFloat")
                    .Prop("color", new PlugSetFloat(floatPropertyValue).Property(floatProperty))
                    .Ease(EaseType.EaseInOutSine)
                );
            }
        }
        else
        {
            if (isMultiple)
            {
                for (int i = 0; i < obsToAffect.Length; i++)
                {
                    if (obsToAffect[i] != null)
                    {
                        SetMaterialsRecursively(obsToAffect[i]);
                    }
                }
            }
            else
            {
                SetMaterialsRecursively(obToAffect);
            }
        }

        return 0f;
    }
}
