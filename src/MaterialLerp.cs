/*
 * When Interact is called, tweens the named property of the renderer's shared material toward
 * floatTarget or colorTarget, depending on type, over duration seconds with the chosen ease.
 */
using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Plugins;

public class MaterialLerp : MonoBehaviour {
	public enum LerpType {Float, Color} ;
	public LerpType type;
	public string propertyName;
	public float floatTarget;
	public Color colorTarget;
	public float duration = 1.0f;
	public EaseType easeType = EaseType.EaseInOutSine;

	public void Interact()
	{
		switch(type)
		{
			case LerpType.Float:
			{
				// Tweening sharedMaterial changes every renderer that uses this material, not only
				// this one.
				HOTween.To(GetComponent<Renderer>().sharedMaterial, duration, new TweenParms()
					.Id("MaterialLerp")
					.Prop("color", new PlugSetFloat(floatTarget).Property(propertyName))
					.Ease(easeType)
				);
				break;
			}
			case LerpType.Color:
			{
				HOTween.To(GetComponent<Renderer>().sharedMaterial, duration, new TweenParms()
					.Id("MaterialLerp")
					.Prop("color", new PlugSetColor(colorTarget).Property(propertyName))
					.Ease(easeType)
				);
				break;
			}
		}
	}
}
