// Stand-in for the camera image effects (FastBloom, AmplifyColorEffect, Sunshine, SunshineCamera): plain components holding the settings the game sets; nothing is drawn.
using UnityEngine;

public class FastBloom : MonoBehaviour
{
	[Range(0f, 1.5f)] public float threshhold = 0.25f;
	[Range(0f, 2.5f)] public float intensity = 0.75f;
}

public class AmplifyColorBase : MonoBehaviour
{
	[Range(0f, 1f)] public float BlendAmount = 0f;
	public Texture LutTexture;
	public Texture LutBlendTexture;
}

public class AmplifyColorEffect : AmplifyColorBase
{
}

public class Sunshine : MonoBehaviour
{
	public float CustomLightDistance = 300f;
}

public class SunshineCamera : MonoBehaviour
{
}
