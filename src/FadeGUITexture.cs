using UnityEngine;

public class FadeGUITexture : MonoBehaviour {

    public bool isFadingIn = true;
    public bool isFading = false;
    public float fadeStartTime;
    public float fadeTime;

    private TextMesh textMesh;

    public void FadeIn() {
        textMesh = GetComponent<TextMesh>();
        fadeStartTime = Time.time;
        isFading = true;
        isFadingIn = true;
    }

    public void FadeOut() {
        textMesh = GetComponent<TextMesh>();
        fadeStartTime = Time.time;
        isFading = true;
        isFadingIn = false;
    }


    void Update() {

        //are we fading?
        if (isFading) {

            Color originalColor = Color.white;
            if (GetComponent<GUITexture>() != null) {
                originalColor = GetComponent<GUITexture>().color;
            }
            if (textMesh != null) {
                originalColor = textMesh.color;
            }


            //stop fading if we're too white
            if (isFadingIn && originalColor.a >= 0.5f) {
                isFading = false;
                return; //stop running this  bugger
            }

            //stop fading if we're too transparent
            if (!isFadingIn && originalColor.a <= 0.0f) {
                isFading = false;
                return; //stroll on out of here
            }

            originalColor.a = (Time.time - fadeStartTime) / fadeTime;

            //invert the alpha when fading out
            if (!isFadingIn) {
                originalColor.a = (1 - originalColor.a);
            }

            //scale the alpha by half
            //this is so we can use the texture as our sun flare
            originalColor.a *= 0.5f;

            //apply alpha change to the texture color
            if (GetComponent<GUITexture>() != null) {
                GetComponent<GUITexture>().color = originalColor;
            }
            if (textMesh != null) {
                textMesh.color = originalColor;
            }
        }
    }
}
