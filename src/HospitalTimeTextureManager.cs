/*
 * Loads textures for a state-tagged group of materials through a TextureLoader on the same object,
 * and unloads textures by path in numbered batches. SetState ignores repeats, finds the first item
 * whose state matches and asks the loader to fill each of its materials; if nothing matches,
 * nothing is filled. The class also runs in edit mode, but it applies defaultState only in play
 * mode.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class HospitalTimeTextureItem
{
    public HospitalTimeTextureManager.STATES state;
    public Material[] materials;
}



[System.Serializable]
public class HospitalTimeTextureUnload
{
   
    public string[] texturePaths;
}

[ExecuteInEditMode]
public class HospitalTimeTextureManager : MonoBehaviour
{
    public enum STATES {None, Default, NightToDayAgain};

    public bool refresh;

    public STATES defaultState = STATES.Default;

    public HospitalTimeTextureItem[] items;

    public HospitalTimeTextureUnload[] unloadBatches;

  

    HospitalTimeTextureItem lastItem;

    protected TextureLoader loader;

    void Start()
    {
      
        loader = GetComponent<TextureLoader>();
        if (Application.isPlaying)
        {
            // Ensures the first call with defaultState is not treated as a repeat, unless
            // defaultState is None.
            lastState = STATES.None;
            SetState(defaultState);
            
        }
    }

    void ClearItem(HospitalTimeTextureItem item)
    {
        foreach (Material m in item.materials)
        {
            loader.ClearMaterial(m);
        }
    }

    void FillItem(HospitalTimeTextureItem item)
    {
        for (int i = 0; i < item.materials.Length; i++)
        {
            loader.FillMaterial(item.materials[i]);
        }


    }
    public void SetState(int i)
    {
        Debug.Log("Set Hospital Time Texture: " + i);
        // The cast maps 0 to None, 1 to Default and 2 to NightToDayAgain; no range check is made.
        STATES state = (STATES)i;
        SetState(state);
    }
    STATES lastState;
    public void SetState (STATES state)
	{
      
        if (lastState == state)
        {
            Debug.Log("State Didn't change");
            return;
        }
        lastState = state;

        // Find Item
        HospitalTimeTextureItem thisItem = null;
		foreach (HospitalTimeTextureItem item in items) {
			if (item.state == state) {
				thisItem = item;
				break;
			}
		}
        if (thisItem != null)
        {
            FillItem(thisItem);
        }
        lastItem = thisItem;
	}

    public void CleanUpTextures(int batch)
    {
        StartCoroutine(doCleanUpTextures(batch));
    }

    /// <summary>
    /// Unloads one texture per frame to spread the work; batch must be a valid index into
    /// unloadBatches.
    /// </summary>
    protected IEnumerator doCleanUpTextures(int batch)
    {
        Debug.Log("CleanUpTextures: batch: " + batch);
        foreach(string texturePath in unloadBatches[batch].texturePaths)
        {
            loader.UnloadTexture(texturePath);
            yield return null;
        }
    }


}
