/*
 * Bakes each item's texture through a shared gamma-conversion material into a render texture, then
 * points all of the item's materials at that render texture. Awake sets isDirty, and the next
 * Update runs ResetItems then InitItems; setting isDirty again later rebuilds everything the same
 * way. Render textures are kept in a dictionary keyed by the source texture, so a reset can find
 * and destroy them and write the source back. OnDestroy resets so materials end with their
 * original textures.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class MaterialBatchItem {
	public Material[] material;
	public string texturePropertyName = "_MainTex";
	public float _Gamma = 1.0f;
	[HideInInspector]
	public Texture source;
}

public class MaterialBatchTextureUtil : MonoBehaviour {
	// Render Texture Format
	public RenderTextureFormat format;
	// Shader Material Containing the Gamma Conversion Shader
	public Material conversionMaterial;
	// Dictionary holding newly converted textures
	private Dictionary<Texture, RenderTexture> adjustedTextures = new Dictionary<Texture, RenderTexture>();
	// List of Material-Property Pairs to convert
	public MaterialBatchItem[] items;
	// Output render texture size
	public Vector2 destinationTextureSize = new Vector2(2048, 2048);
	public bool isDirty;

	private RenderTexture GetTexture(Texture texture)
	{
		// The null test comes first because Dictionary.ContainsKey throws on a null key.
		if (texture != null && adjustedTextures.ContainsKey(texture))
		{
			return adjustedTextures[texture];
		}
		return null;
	}
	
	// Decommission render texture
	private void DestroyRenderTexture(Texture texture)
	{
		if (texture == null) return;
		RenderTexture renderTex = GetTexture(texture);
		
		if (renderTex != null)
		{
			DestroyImmediate(renderTex);
		}
		adjustedTextures.Remove(texture);
	}
	
	// Perform gamma conversion and store
	private RenderTexture ReplaceTextureWithRenderTexture(Texture texture, Material material)
	{
		if (texture == null) return null;
		// An earlier render texture for the same source is destroyed before a new one replaces it
		// in the dictionary.
		if(adjustedTextures.ContainsKey(texture)) {
			DestroyImmediate(adjustedTextures[texture]);
			adjustedTextures.Remove(texture);
		}

		// Size components are truncated to int, so 2048.9 gives 2048; the texture also gets a
		// 32-bit depth buffer.
		RenderTexture newTexture = new RenderTexture((int)destinationTextureSize.x, (int)destinationTextureSize.y, 32, format);
		newTexture.anisoLevel = 10;
		newTexture.useMipMap = true;
		Graphics.Blit(texture, newTexture, material);
		adjustedTextures[texture] = newTexture;
		return newTexture;
	}

	// Perform gamma conversion on texture in material and store
	private Texture ReplaceMaterialTextureWithRenderTexture(Material material, string propertyName, Material conversion)
	{
		Texture inputTexture = material.GetTexture(propertyName);
		// Do texture->rendertexture conversion here
		RenderTexture output = ReplaceTextureWithRenderTexture(inputTexture, conversion);
		// When the material had no texture, output is null and null is written back to the
		// property.
		material.SetTexture(propertyName, output);
		return inputTexture;
	}
	
	// Perform all conversions on specified materials and textures
	private void InitItems()
	{
		foreach(MaterialBatchItem item in items)
		{
			// conversionMaterial is shared by every item, so each item's gamma is set just before
			// its own blit.
			conversionMaterial.SetFloat("_Gamma", item._Gamma);
			// Only the first material's texture is converted; the original is kept in source so
			// ResetItems can find its render texture and restore it.
			item.source = ReplaceMaterialTextureWithRenderTexture(item.material[0], item.texturePropertyName, conversionMaterial);
			for (int i = 0; i < item.material.Length; i++) {
				if(item.material[i] != null) {
					item.material[i].SetTexture(item.texturePropertyName, GetTexture(item.source));
				}
			}
		}
	}

	private void ResetItems()
	{
		foreach(MaterialBatchItem item in items)
		{
			DestroyRenderTexture(item.source);
			for (int i = 0; i < item.material.Length; i++) {
				if(item.material[i] != null && item.source != null) {
					item.material[i].SetTexture(item.texturePropertyName, item.source);
					
				}
			}
		}
	}
	
	public void Awake()
	{
		isDirty = true;
	}
	
	// Initialize the texture conversions
	public void Update()
	{
		if(isDirty) {
			// Resetting first destroys the previous pass's render textures and restores the
			// originals before new ones are made.
			ResetItems();
			InitItems();
			
			isDirty = false;
		}
	}
	
	public void OnDestroy()
	{
		ResetItems();
	}
}
