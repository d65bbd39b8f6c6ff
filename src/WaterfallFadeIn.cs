using UnityEngine;
using Holoville.HOTween;
#if MULTIPLATFORM
using CnControls;
#endif

public class WaterfallFadeIn : MonoBehaviour{
	private SetShaderProperty waterfallFadeScript;
	public float waterfallFadeTime;
	
	void Awake(){
		this.waterfallFadeScript = this.GetComponent<SetShaderProperty>();
	}
	
	public void FadeIn(){
		if(this.waterfallFadeScript == null){
			this.waterfallFadeScript = this.GetComponent<SetShaderProperty>();
		}
		waterfallFadeScript.floatValue = 0.0f;
		TweenParms tp = new TweenParms().Prop("floatValue", 0.6f).Ease(EaseType.EaseInCubic).OnUpdate(     waterfallFadeScript.SetFloat );
		HOTween.To(waterfallFadeScript, waterfallFadeTime, tp);
	}
	
	public void FadeOut(){
		TweenParms tp = new TweenParms().Prop("floatValue", 0.0f).Ease(EaseType.EaseInCubic).OnUpdate(     waterfallFadeScript.SetFloat );
		HOTween.To(waterfallFadeScript, waterfallFadeTime*0.5f, tp);
	}
}
