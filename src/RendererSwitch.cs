using UnityEngine;

// Receives TurnRendererOn from the drop-in props (castle, trees, tacks) and shows their renderers.
public class RendererSwitch : MonoBehaviour
{
	public void TurnRendererOn()
	{
		foreach (Renderer r in GetComponentsInChildren<Renderer>(true))
			r.enabled = true;
	}
}
