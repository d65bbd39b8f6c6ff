/*
 * Scales groups of transforms with HOTween. Interact tweens every transform listed in each
 * ScaleTarget to that target's scaleTo. InteractRestore turns each one's renderer back on and
 * tweens it to scaleRestore. Both run over timeInSeconds with a sine ease-in-out.
 */
using UnityEngine;
using Holoville.HOTween;

public class ScaleExploder : MonoBehaviour
{
    public ScaleTarget[] targets;
    /// <summary>
    /// Duration of every tween started by both methods, in seconds.
    /// </summary>
    public float timeInSeconds = 1;

    public void Interact()
    {
        foreach (ScaleTarget scaleTarget in targets)
        {
            foreach (Transform sTTransform in scaleTarget.targets)
            {
                HOTween.To(sTTransform, timeInSeconds, new TweenParms()
                    .Prop("localScale", scaleTarget.scaleTo)
                    .Ease(EaseType.EaseInOutSine)
                    .OnComplete(OnComplete, sTTransform)
                    );
            }
        }
    }

    public void OnComplete(TweenEvent evt)
    {

    }

    public void InteractRestore()
    {
        foreach (ScaleTarget scaleTarget in targets)
        {
            foreach (Transform sTTransform in scaleTarget.targets)
            {
                // The renderer is enabled before the tween starts, so the object is visible for
                // the whole restore tween.
                sTTransform.GetComponent<Renderer>().enabled = true;
                HOTween.To(sTTransform, timeInSeconds, new TweenParms()
                    .Prop("localScale", scaleTarget.scaleRestore)
                    .Ease(EaseType.EaseInOutSine)
                    );
            }
        }
    }
}
