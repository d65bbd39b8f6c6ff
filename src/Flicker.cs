/*
 * Fades the material's _TintColor alpha by where the parent sits horizontally on screen: full
 * maxAlpha at the centre, zero at either edge and whenever the parent is behind the camera.
 */
using UnityEngine;

public class Flicker : MonoBehaviour {
    private Material mat;
    private Color tint;

    [Range(0.0f, 1.0f)]
    public float maxAlpha = 0.9f;
    [Range(0.0f, 0.2f)]
    public float alphaDelta = 0.05f;

    private bool isOn = false;

    public float flickerSpeed;
    public float lerp;
    public Vector3 view;

    void Awake() {
        mat = GetComponent<Renderer>().material;
        tint = mat.GetColor("_TintColor");
    }

    public void BringIn(float time) {
    }

    void OnFinished() {
        isOn = true;
    }
	
	// Update is called once per frame
	void Update () {
        view = Camera.main.WorldToViewportPoint(transform.parent.position);
        if (view.z > 0) {
            if (view.x > 0.5f) {
                // With maxAlpha 0.9 and view.x 0.75, lerp is 0.5 and alpha 0.45; InverseLerp
                // clamps, so anything off-screen sideways gets 0.
                lerp = Mathf.InverseLerp(0.5f, 1, view.x);
                tint.a = Mathf.Lerp(maxAlpha, 0, lerp);
            } else {
                lerp = Mathf.InverseLerp(0.5f, 0, view.x);
                tint.a = Mathf.Lerp(maxAlpha, 0, lerp);
            }
        } else {
            lerp = 0.0f;
            tint.a = 0;
        }
        

        mat.SetColor("_TintColor", tint);
	}
}
