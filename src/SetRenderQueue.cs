/*
 * At Awake, assigns m_queues values by index to the renderer's shared or instance materials. The
 * assignment runs again whenever the renderer's first material changes. Only as many materials as
 * both arrays cover are changed, and any extra materials keep their queue.
 */
using UnityEngine;

/// <summary>Forces render queues on material(s).</summary>
[AddComponentMenu("Rendering/SetRenderQueue")]
public class SetRenderQueue : MonoBehaviour
{

	[SerializeField]
	protected int[] m_queues = new int[] { 3000 };

	public bool useSharedMaterials = false;

	/// <summary>
	/// The first material recorded at the last assignment; Update compares the current one against
	/// it.
	/// </summary>
	Material lastMaterial;

	protected void Awake()
	{
		if (useSharedMaterials)
		{
			var mats = GetComponent<Renderer>().sharedMaterials;
			for (int i = 0; i < mats.Length && i < m_queues.Length; i++)
			{
				mats[i].renderQueue = m_queues[i];
			}

			lastMaterial = GetComponent<Renderer>().sharedMaterial;

			Debug.Log("Updated render queue on shared material", lastMaterial);
		}
		else
		{
			var mats = GetComponent<Renderer>().materials;
			for (int i = 0; i < mats.Length && i < m_queues.Length; i++)
			{
				mats[i].renderQueue = m_queues[i];
			}

			lastMaterial = GetComponent<Renderer>().material;

			Debug.Log("Updated render queue on shared material", lastMaterial);
		}
	}

	//hack to reset queue later and apply new the same shader
	void Update()
	{
		if (useSharedMaterials)
		{
			if (lastMaterial != GetComponent<Renderer>().sharedMaterial)
			{
				Awake();
			}
		}
		else
		{
			if (lastMaterial != GetComponent<Renderer>().material)
			{
				Awake();
			}
		}
	}
}
