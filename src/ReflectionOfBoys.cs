/*
 * Fades a reflection by tweening the echoRGBA field with HOTween and copying each step into the
 * _echoRGBA colour of the child renderer's shared material. TurnOn fades to alpha 0.26 and Dim to
 * alpha 0.16, both over reflectionFadeInSeconds with an ease-out sine curve.
 */
using UnityEngine;
using Holoville.HOTween;

public class ReflectionOfBoys : MonoBehaviour 
{ 
	public Color echoRGBA = new Color(1f, 1f, 1f, 0f);
	public float reflectionFadeInSeconds = 5.0f;

	MeshRenderer _renderer;

	void Awake()
	{
		_renderer = GetComponentInChildren<MeshRenderer>();
		UpdateColor();
	}

	public void TurnOn()
	{
		HOTween.To(this, reflectionFadeInSeconds, new TweenParms().Prop("echoRGBA", new Color(1f, 1f, 0.95f, 0.26f)).OnUpdate(UpdateColor).Ease(EaseType.EaseOutSine));
	}

	public void Dim()
	{
		HOTween.To(this, reflectionFadeInSeconds, new TweenParms().Prop("echoRGBA", new Color(1f, 1f, 0.95f, 0.16f)).OnUpdate(UpdateColor).Ease(EaseType.EaseOutSine));
	}

	public void UpdateColor()
	{
		_renderer.sharedMaterial.SetColor("_echoRGBA", echoRGBA);
	}
}
