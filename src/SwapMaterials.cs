/*
 * Replaces every material slot on chosen objects with one material per set, and can put a restore
 * material back. Each MaterialSwapSet pairs a swap material and a restore material with the
 * objects they apply to. Interact writes material and InteractRestore writes materialRestore;
 * otherwise the two methods are identical. With includeChildRenderers set, renderers on child
 * objects are covered too.
 */
using UnityEngine;

[System.Serializable]
public class MaterialSwapSet {
    public Material material; 
    public Material materialRestore; 
    public GameObject[] renderers;  
}

public class SwapMaterials : MonoBehaviour {

    public MaterialSwapSet[] swapSets;
    public bool includeChildRenderers; 

    /// <summary>
    /// Puts materialRestore into every slot; each entry in renderers must be assigned, because
    /// GetComponent is called on it directly.
    /// </summary>
    public void InteractRestore() {
        for (int setIndex = 0; setIndex < swapSets.Length; setIndex++) {
            MaterialSwapSet tempSwapSet = swapSets[setIndex]; 
            for (int index = 0; index < tempSwapSet.renderers.Length; index ++) {
                Renderer r = tempSwapSet.renderers[index].GetComponent<Renderer>();
                Material[] mat; 
                if (r != null) {
                    // Renderer.materials returns an array copy, so changes take effect only when
                    // the array is assigned back.
                    mat = r.materials;
                    for (int j = 0; j < r.materials.Length; j ++) {
                        mat[j] = tempSwapSet.materialRestore;
                    }
                    r.materials = mat;  
                }
                
                if (includeChildRenderers) { 
                    // GetComponentsInChildren includes the object itself, so its own renderer is
                    // written a second time when children are included.
                    var childRenderers = tempSwapSet.renderers[index].GetComponentsInChildren<Renderer>();  
                    for (int i = 0; i < childRenderers.Length; i ++) {
                        mat = childRenderers[i].materials; 
                        for (int j = 0; j < childRenderers[i].materials.Length; j ++) {
                            mat[j] = tempSwapSet.materialRestore;     
                        }
                        childRenderers[i].materials = mat; 
                    }
                }
            }
        }
    }
    
    /// <summary>
    /// Same walk as InteractRestore, but writes material into every slot.
    /// </summary>
    public void Interact() {
        for (int setIndex = 0; setIndex < swapSets.Length; setIndex++) {
            MaterialSwapSet tempSwapSet = swapSets[setIndex]; 
            for (int index = 0; index < tempSwapSet.renderers.Length; index ++) {
                Renderer r = tempSwapSet.renderers[index].GetComponent<Renderer>();
                Material[] mat; 
                if (r != null) {
                    mat = r.materials;
                    for (int j = 0; j < r.materials.Length; j ++) {
                        mat[j] = tempSwapSet.material;
                    }
                    r.materials = mat;  
                }
                
                if (includeChildRenderers) { 
                    var childRenderers = tempSwapSet.renderers[index].GetComponentsInChildren<Renderer>();  
                    for (int i = 0; i < childRenderers.Length; i ++) {
                        mat = childRenderers[i].materials; 
                        for (int j = 0; j < childRenderers[i].materials.Length; j ++) {
                            mat[j] = tempSwapSet.material;     
                        }
                        childRenderers[i].materials = mat; 
                    }
                }
            }
        }
    }

}
