/*
 * Writes a float, colour or vector to the named shader property on this renderer when called from
 * outside. Start caches the material array only when the renderer has more than one material, and
 * each setter then writes to every one of them. Otherwise it writes to the single shared or
 * instance material. The float setter can instead replace only the alpha of a colour property.
 */
using UnityEngine;

public class SetShaderProperty : MonoBehaviour {

	public bool shouldUseSharedMaterials;
	public string propertyName;

	public bool shouldUseFloatToChangeColorAlpha;
	public float floatValue;
	public Color colorValue;
	public Vector4 vector4Value;

	/// <summary>
	/// Stays null when the renderer has a single material, and the setters use that to pick the
	/// single-material path.
	/// </summary>
	Material[] mats;

	// Use this for initialization
	void Start () {
		if(GetComponent<Renderer>().sharedMaterials.Length > 1)
		{
			if(shouldUseSharedMaterials)
			{
				mats = GetComponent<Renderer>().sharedMaterials;
			}
			else
			{
				mats = GetComponent<Renderer>().materials;
			}

		}
	}

	public void SetFloat () 
	{
		if(mats != null)
		{

			foreach (Material mat in mats) {
				if(shouldUseFloatToChangeColorAlpha)
				{
					Color tempColor = mat.GetColor(propertyName);
					tempColor.a = floatValue;

					mat.SetColor(propertyName, tempColor);
				}
				else
				{
					mat.SetFloat(propertyName, floatValue);
				}
			}

		}
		else if (shouldUseSharedMaterials)
		{
			if(shouldUseFloatToChangeColorAlpha)
			{
				Color tempColor = GetComponent<Renderer>().sharedMaterial.GetColor(propertyName);
				tempColor.a = floatValue;

				GetComponent<Renderer>().sharedMaterial.SetColor(propertyName, tempColor);
			}
			else
			{
				GetComponent<Renderer>().sharedMaterial.SetFloat(propertyName, floatValue);
			}
		}
		else
		{
			if(shouldUseFloatToChangeColorAlpha)
			{
				Color tempColor = GetComponent<Renderer>().material.GetColor(propertyName);
				tempColor.a = floatValue;

				GetComponent<Renderer>().material.SetColor(propertyName, tempColor);
			}
			else
			{
				GetComponent<Renderer>().material.SetFloat(propertyName, floatValue);
			}
		}
	}

	public void SetColor () 
	{
		if(mats != null)
		{
			
			foreach (Material mat in mats) {
				mat.SetColor (propertyName, colorValue);
			}
			
		}
		else if (shouldUseSharedMaterials)
		{
			
			GetComponent<Renderer>().sharedMaterial.SetColor (propertyName, colorValue);
			
		}
		else
		{
			
			GetComponent<Renderer>().material.SetColor (propertyName, colorValue);
			
		}
	}

	public void SetVector()
	{
		if(mats != null)
		{
			
			foreach (Material mat in mats) {
				mat.SetVector(propertyName, vector4Value);
			}
			
		}
		else if (shouldUseSharedMaterials)
		{
			
			GetComponent<Renderer>().sharedMaterial.SetVector (propertyName, vector4Value);
			
		}
		else
		{
			
			GetComponent<Renderer>().material.SetVector (propertyName, vector4Value);
			
		}
	}

}
