/*
 * Fades this object's material by the player's distance from it. The alpha is 0 at minDistance and
 * rises to maxAlpha at maxDistance, smoothed each frame. It is written as a white tint in
 * `colorProperty` or as the "_Alpha" float.
 */
using UnityEngine;

// The source for this script is actually a trigger box in the scene and not a light.

public class LightGlowVis : MonoBehaviour {
	private Ray ray;
	public float minDistance = 1f;
	public float maxDistance = 4f;
	public float maxAlpha = 1f;
	public bool setColor = true;
	public Vector3 globalDirection = Vector3.forward;
	public bool useGlobalDirection;
	private float targetAlpha = 1f;
	private Material m;
	public string colorProperty = "_TintColor";

	void Start () {
		m = GetComponent<Renderer>().material;
		targetAlpha = maxAlpha;
	}

	void Update () {
		float currentAlpha = maxAlpha;
		if(useGlobalDirection){
			// Scale keeps only the offset along globalDirection's axes. With forward (0,0,1), an
			// offset of (3,1,2) gives distance 2, InverseLerp(1,4,2) gives 1/3, and the result is
			// clamped to maxAlpha.
			float distance = Vector3.Scale(transform.position - AC.KickStarter.sysazaFPS.transform.position, globalDirection).magnitude;
			currentAlpha = Mathf.Clamp(Mathf.InverseLerp(minDistance, maxDistance, distance), 0, maxAlpha);
		}
		else{
			ray = AC.KickStarter.mainCamera.GetComponent<Camera>().ViewportPointToRay(new Vector3(0.5F, 0.5F, 0));
			RaycastHit hit;
			// Only the "Special" layer is tested along the screen-centre ray. If the ray misses or
			// hits another collider, the alpha stays at maxAlpha.
			if (Physics.Raycast(ray, out hit, maxDistance, 1 << LayerMask.NameToLayer("Special"))){
				if(hit.collider == GetComponent<Collider>()){
					float distance = (hit.point - AC.KickStarter.sysazaFPS.transform.position).magnitude;
					currentAlpha = Mathf.Clamp(Mathf.InverseLerp(minDistance, maxDistance, distance), 0, maxAlpha);
				}
			}
		}
		// The factor deltaTime*4 eases the shown alpha toward the target, so it changes gradually
		// rather than jumping.
		targetAlpha = Mathf.Lerp(targetAlpha, currentAlpha, Time.deltaTime*4);
		if(setColor){//halo and glow
			m.SetColor(colorProperty, Color.white * targetAlpha);
		}
		else{//dust column
			m.SetFloat("_Alpha", targetAlpha);
		}
	}
}
