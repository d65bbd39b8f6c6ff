/*
 * Fades the glow material's _TintColor alpha by how directly its forward axis lines up with the
 * horizontal direction from the camera.
 */
using UnityEngine;

public class GlowPlaneFadeOnTurn : MonoBehaviour
{
    private Transform myTransform;
    private Transform cam;
	private Material mat;
	private Color color;

	void Start () 
    {
		myTransform = transform;
		cam = Camera.main.transform; 
		mat = GetComponent<Renderer>().material;
		color = mat.GetColor("_TintColor");	
	}

	void Update ()
    {
		Vector3 relative = (new Vector3(myTransform.position.x, 0, myTransform.position.z)-new Vector3(cam.position.x, 0, cam.position.z)).normalized;
		float dot = Vector3.Dot(relative, myTransform.TransformDirection(Vector3.forward));
		// The fifth power sharpens the falloff: a dot of 0.8 gives about 0.33.
		dot = Mathf.Pow(Mathf.Abs(dot), 5);
		color.a = dot;
		mat.SetColor("_TintColor", Color.Lerp(mat.GetColor("_TintColor"), color, Time.deltaTime/3));
	}
}
