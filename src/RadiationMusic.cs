/*
 * Mixes a centre layer and four directional layers of music from four RadiationAnimal objects.
 * Every frame each directional ManagedSound's externalVolumeFactor eases toward the square of its
 * animal's orderLerp. The centre eases toward (1 - largest orderLerp)^0.75, so it fades as the
 * largest orderLerp rises. Meter values from each layer's VariableGain are copied into
 * musicLevels. StartMusic brings in the centre first and the other layers two seconds later, and
 * CrossfadeMusic fades all five out together.
 */
using UnityEngine;
using System.Collections;

public class RadiationMusic : MonoBehaviour {

    public RadiationAnimal upAnimal;
    public RadiationAnimal downAnimal;
    public RadiationAnimal leftAnimal;
    public RadiationAnimal rightAnimal;

    public ManagedSound center;
    public ManagedSound up;
    public ManagedSound down;
    public ManagedSound left;
    public ManagedSound right;
    
    private VariableGain vgUp;
    private VariableGain vgDown;
    private VariableGain vgLeft;
    private VariableGain vgRight;

    /// <summary>
    /// Indices 0 to 3 are up, down, left, right, each filled only when that layer has a
    /// VariableGain.
    /// </summary>
    public float[] musicLevels;

    private float furthestFromCenter;
    private float[] lerpValues = new float[4];

	// Use this for initialization
	void Start () {
        // Allocated here, so any values set in the Inspector are replaced by four zeros.
        musicLevels = new float[4];

        if (up != null) vgUp = up.gameObject.GetComponent<VariableGain>();
        if (down != null) vgDown = down.gameObject.GetComponent<VariableGain>();
        if (left != null) vgLeft = left.gameObject.GetComponent<VariableGain>();
        if (right != null) vgRight = right.gameObject.GetComponent<VariableGain>();
    }
	
	// Update is called once per frame
	void Update () {
        

        // Fraction of the remaining gap covered each frame, so easing speed depends on frame rate;
        // from 0 toward 1 it gives 0.07, then about 0.135.
        float moveSpeed = 0.07f;

        // All four animals must be assigned; otherwise the volumes are left as they are.
        if (upAnimal && downAnimal && leftAnimal && rightAnimal)
        {
            if (center != null)
            {
                // Ascending sort puts the largest orderLerp at index 3; e.g. 0.2, 0.9, 0.4, 0.1
                // gives 0.9, so the centre target is 0.1^0.75, about 0.18.
                lerpValues = new float[] { upAnimal.orderLerp, downAnimal.orderLerp, rightAnimal.orderLerp, leftAnimal.orderLerp };
                System.Array.Sort(lerpValues);
                furthestFromCenter = Mathf.Clamp01(lerpValues[3]);

                float v = Mathf.Lerp(center.externalVolumeFactor, Mathf.Pow(1 - furthestFromCenter, 0.75f), moveSpeed);
                center.externalVolumeFactor = Mathf.Clamp01(v);
            }

            if (up != null)
            {
                // Squaring keeps a layer quiet until its orderLerp is well up: 0.5 gives a target
                // of 0.25.
                float v = Mathf.Lerp(up.externalVolumeFactor, Mathf.Pow(upAnimal.orderLerp, 2), moveSpeed);
                up.externalVolumeFactor = Mathf.Clamp01(v);
            }

            if (down != null)
            {
                float v = Mathf.Lerp(down.externalVolumeFactor, Mathf.Pow(downAnimal.orderLerp, 2), moveSpeed);
                down.externalVolumeFactor = Mathf.Clamp01(v);
            }

            if (right != null)
            {
                float v = Mathf.Lerp(right.externalVolumeFactor, Mathf.Pow(rightAnimal.orderLerp, 2), moveSpeed);
                right.externalVolumeFactor = Mathf.Clamp01(v);
            }

            if (left != null)
            {
                float v = Mathf.Lerp(left.externalVolumeFactor, Mathf.Pow(leftAnimal.orderLerp, 2), moveSpeed);
                left.externalVolumeFactor = Mathf.Clamp01(v);
            }
        }

        //音量表示
        if (vgUp != null)
        {
            musicLevels[0] = vgUp.percentOfPeakLevel;
        }

        if (vgDown != null)
        {
            musicLevels[1] = vgDown.percentOfPeakLevel;
        }

        if (vgLeft != null)
        {
            musicLevels[2] = vgLeft.percentOfPeakLevel;
        }

        if (vgRight != null)
        {
            musicLevels[3] = vgRight.percentOfPeakLevel;
        }
    }

    public void StartMusic()
    {
        StartCoroutine(doStartMusic());
    }

    IEnumerator doStartMusic()
    {
        if (center != null) center.PlayAndFade(5.0f);
        // Directional layers start two seconds into the centre's five-second fade-in.
        yield return new WaitForSeconds(2.0f);
        if (up != null) up.PlayAndFade(1.5f);
        if (down != null) down.PlayAndFade(1.5f);
        if (left != null) left.PlayAndFade(1.5f);
        if (right != null) right.PlayAndFade(1.5f);
    }

    public void CrossfadeMusic(float time)
    {
        // All five layers fade over the same duration; unassigned ones are skipped.
        if (up != null)
        {
            up.FadeOut(time);
        }

        if (down != null)
        {
            down.FadeOut(time);
        }

        if (right != null)
        {
            right.FadeOut(time);
        }

        if (left != null)
        {
            left.FadeOut(time);
        }

        if (center != null)
        {
            center.FadeOut(time);
        }
    }
}
