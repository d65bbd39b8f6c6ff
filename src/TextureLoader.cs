/*
 * Keeps material textures unloaded until they are needed, and records for each material which
 * texture name each shader slot should hold. AddMaterial records a material's current texture
 * names and swaps them for the blank texture. FillMaterial later loads those names from Resources
 * and sets them back, sharing loads through a path-keyed cache with use counts. ClearMaterial
 * blanks the slots again and unloads a texture once its count drops to zero. OnDestroy blanks and
 * unloads every slot.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Pairs a shader texture property name with the name that Resources loads the texture under.
/// </summary>
[System.Serializable]
public class TextureLoadItemSlot {
	public string slotName;
	public string texturePath;
}

/// <summary>
/// Links one material to the slots recorded for it.
/// </summary>
[System.Serializable]
public class TextureLoadItem {
	public Material material;
	public TextureLoadItemSlot[] slots;
}

/// <summary>
/// Cache entry holding a loaded texture and how many slot fills currently use it.
/// </summary>
[System.Serializable]
public class TextureUsed {
	public Texture texture;
	public int used;
	public TextureUsed(int u, Texture t) {
		used = u;
		texture = t;
	}
}

public class TextureLoader : MonoBehaviour {

	public TextureLoadItem[] items;
	public Texture blank;
	public string[] textureSlotNames = new string[]{"_LightMap", "_LightMapTo", "_MainTex"};
	/// <summary>
	/// Keyed by texture path, so two slots that name the same texture share one loaded asset.
	/// </summary>
	private Dictionary<string, TextureUsed> textures = new Dictionary<string, TextureUsed>(); 

	/// <summary>
	/// Unloads and forgets the texture whatever its use count is.
	/// </summary>
	public void UnloadTexture(string texturePath) {
		if (textures.ContainsKey(texturePath)) {
			Texture tex = textures[texturePath].texture;
			Debug.Log("Asset Unloading: " + tex);
			Resources.UnloadAsset(tex);
			textures.Remove(texturePath);
		}
	}
	

	void Awake () {
		textures = new Dictionary<string, TextureUsed>();
	}

	/// <summary>
	/// A material already in items has its paths refreshed. Otherwise a new item is built with one
	/// slot per name in textureSlotNames. Either way, the material's textures are swapped for
	/// blank.
	/// </summary>
	public void AddMaterial(Material m) {
		TextureLoadItem textureLoadItem = null;
		foreach (TextureLoadItem item in items) {
			if (item.material == m) {
				textureLoadItem = item;
				break;
			}
		}

		if (textureLoadItem != null) {
			// update the textureLoadItem with any fresh info
			foreach (TextureLoadItemSlot slot in textureLoadItem.slots) {
				Debug.Log("Updating Slot: " + slot.slotName + " Texture: " + slot.texturePath);
				// Slots already holding blank are skipped, so a second call does not overwrite the
				// stored path with the blank texture's name.
				if (blank != m.GetTexture(slot.slotName)) {
					slot.texturePath = m.GetTexture(slot.slotName) != null ? m.GetTexture(slot.slotName).name : string.Empty;
					Debug.Log("Updated" + slot.slotName + " Texture: " + slot.texturePath); 

					m.SetTexture(slot.slotName, blank);
				}
			}


		} else {

				// add the item to the loader
				List<TextureLoadItem> newItems = new List<TextureLoadItem>();
				newItems.AddRange(items);
				TextureLoadItem newItem = new TextureLoadItem();
				newItem.material = m;
				newItem.slots = new TextureLoadItemSlot[textureSlotNames.Length];
				for (int i = 0; i < textureSlotNames.Length; i++) {
					string textureName = textureSlotNames[i];
					TextureLoadItemSlot newSlot = new TextureLoadItemSlot();
					newSlot.slotName = textureName;
					// A slot with no texture stores an empty path.
					newSlot.texturePath = m.GetTexture(textureName) != null ? m.GetTexture(textureName).name : string.Empty;
					newItem.slots[i] = newSlot;

					// if it's not loaded we want to set it blank
					m.SetTexture(textureName, blank);
				}

				newItems.Add(newItem);
				// Items is a fixed array, so it is rebuilt with the new item appended.
				items = newItems.ToArray();
			}
	}

	/// <summary>
	/// Counts one more use of the path, adding a cache entry on first use, then sets the texture on
	/// the material.
	/// </summary>
	void FillItem(TextureLoadItemSlot slot, Material material, Texture texture) {
		if ( textures.ContainsKey(slot.texturePath) ) {
			textures[slot.texturePath].used++;
		} else {
			textures[slot.texturePath] = new TextureUsed(1, texture);
		}
		Debug.Log("Set Texture on " + material + " with " + slot.slotName + " to " + texture);
		material.SetTexture(slot.slotName, texture);
	}

	public void FillMaterial(Material material) {
		StartCoroutine(doFillMaterial(material));
	}

	/// <summary>
	/// Yields once per entry in items, so filling takes as many frames as there are items,
	/// whichever one matches.
	/// </summary>
	IEnumerator doFillMaterial(Material material) {
		for (int i = 0; i < items.Length; i++) {
			if (items[i].material == material) {
				foreach (TextureLoadItemSlot slot in items[i].slots) {

					if ( textures.ContainsKey(slot.texturePath) ) {
						Texture t = textures[slot.texturePath].texture;
						FillItem(slot, material, t);
					} else {
						// The load is synchronous. Its result is cached under the slot's path even
						// if nothing was found.
						Texture texture = Resources.Load<Texture>(slot.texturePath);

						FillItem(slot, material, texture);
						
						Debug.Log("Resource Loaded: " + slot.texturePath);
					}
				}
			}
			yield return null;
		}
		yield return null;	
	}

	public void ClearMaterial(Material material) {
		for (int i = 0; i < items.Length; i++) {
			if (items[i].material == material) {
				foreach (TextureLoadItemSlot slot in items[i].slots) {

					// The current texture is read before blanking, because it is the asset that
					// gets unloaded.
					Texture t = items[i].material.GetTexture(slot.slotName);
					items[i].material.SetTexture(slot.slotName, blank);

					if ( textures.ContainsKey(slot.texturePath) ) {
						textures[slot.texturePath].used--;
						if (textures[slot.texturePath].used <= 0) {

							// The blank texture is never unloaded, even if it happens to be the
							// one in the slot.
							if (t != null && t != blank) {
								Resources.UnloadAsset(t);
							}

							textures.Remove(slot.texturePath);
							Debug.Log("Unload Texture: " + t);
						}
					}
				}
					
			}
		}
	}

	/// <summary>
	/// Polls an asynchronous Resources request each frame until it is done, then fills the slot
	/// with the loaded texture.
	/// </summary>
	IEnumerator WaitForResource(ResourceRequest req, Material material, TextureLoadItemSlot slot) {
		while (!req.isDone) {
			Debug.Log("Resource Loading: " + req.asset);
			yield return null;
		}
		Debug.Log("Resource Loaded: " + req.asset);
		FillItem(slot, material, req.asset as Texture);
		yield return null;
    }


	/// <summary>
	/// Drops the cache, then blanks and unloads whatever texture each recorded slot currently
	/// holds.
	/// </summary>
	public void OnDestroy() {
		textures = null;
		for (int i = 0; i < items.Length; i++) {
			
				foreach (TextureLoadItemSlot slot in items[i].slots) {

					Texture t = items[i].material.GetTexture(slot.slotName);
					items[i].material.SetTexture(slot.slotName, blank);

					Resources.UnloadAsset(t);
				}
		}
	}
	

}
