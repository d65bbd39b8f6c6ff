/*
 * An Adventure Creator action that swaps materials on one GameObject or a list of them and on all
 * their descendants. On each object it uses the MeshRenderer, or the SkinnedMeshRenderer if there
 * is none. A slot is replaced when its material's name equals replaceMaterial's name, or in every
 * slot when replaceMaterial is null. Chosen float properties can be carried over from the old
 * material to the new one. Run calls SetMaterialsRecursively for each target and returns 0 in the
 * same call.
 */
using UnityEngine;
using AC;

[System.Serializable]
public class ActionSYSAZASetMaterials : Action
{
    public GameObject obToAffect;
    public GameObject[] obsToAffect;

    public Material replaceMaterial;
    public Material withMaterial;

    public string[] copyFloatProperties;
    public bool copyFloatProperty;

    private float[] floatValues;

    public bool isMultiple;

    public ActionSYSAZASetMaterials() { isDisplayed = true; title = "SYSAZA: Replace Materials Recursively"; }

    public void SetMaterialsRecursively(GameObject go)
    {
        // MeshRenderer is preferred, and SkinnedMeshRenderer is used only when the object has no
        // MeshRenderer.
        Renderer rend = go.GetComponent<MeshRenderer>();

        if (rend == null)
        {
            rend = go.GetComponent<SkinnedMeshRenderer>();
        }

        if (rend != null)
        {
            Material[] meshMats = rend.sharedMaterials;

            for (int i = 0; i < meshMats.Length; i++)
            {
                // Names are compared rather than references, so any material with the same name as
                // replaceMaterial counts as a match.
                if ((replaceMaterial != null && meshMats[i] != null && meshMats[i].name == replaceMaterial.name) || replaceMaterial == null)
                {
                    if (copyFloatProperty && copyFloatProperties.Length > 0 && meshMats[i] != null)
                    {
                        // floatValues is rebuilt for each matched slot, and a property found on
                        // neither material keeps the default 0.
                        floatValues = new float[copyFloatProperties.Length];
                        for (int j = 0; j < copyFloatProperties.Length; j++)
                        {
                            if (meshMats[i].HasProperty(copyFloatProperties[j]))
                            {
                                // The old material's value is preferred, and withMaterial's own
                                // value is the fallback.
                                floatValues[j] = meshMats[i].GetFloat(copyFloatProperties[j]);
                            }
                            else if (withMaterial != null && withMaterial.HasProperty(copyFloatProperties[j]))
                            {
                                floatValues[j] = withMaterial.GetFloat(copyFloatProperties[j]);
                            }
                        }
                    }

                    meshMats[i] = withMaterial;

                    if (copyFloatProperty && copyFloatProperties.Length > 0)
                    {
                        for (int j = 0; j < copyFloatProperties.Length; j++)
                        {
                            // SetFloat acts on withMaterial itself, the shared asset now in the
                            // slot, so the last matched slot's values are the ones it keeps. For
                            // example, old values 0.2 then 0.8 leave withMaterial at 0.8 for every
                            // renderer using it.
                            if (meshMats[i].HasProperty(copyFloatProperties[j]))
                            {
                                meshMats[i].SetFloat(copyFloatProperties[j], floatValues[j]);
                            }
                        }
                    }
                }
            }
            // Assigning the edited array back is what places the new materials on the renderer.
            rend.sharedMaterials = meshMats;
        }

        foreach (Transform child in go.transform)
        {
            SetMaterialsRecursively(child.gameObject);
        }
    }

    public override float Run()
    {
        if (isMultiple)
        {
            for (int i = 0; i < obsToAffect.Length; i++)
            {
                // Null entries in obsToAffect are skipped, while the single-target path below uses
                // obToAffect directly.
                if(obsToAffect[i] != null) {
                    SetMaterialsRecursively(obsToAffect[i]);
                }
            }
        }
        else
        {
            SetMaterialsRecursively(obToAffect);
        }

        return 0f;
    }
}
