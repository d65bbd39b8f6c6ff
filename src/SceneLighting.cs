/*
 * Drives scene lighting along two paths that share fields. Colors and fog live in
 * SceneLightingState entries: SetSceneLightingStart copies the live scene values into a state's
 * Start and Current fields. AnimateToState or FlashLightning then tweens those Current fields with
 * HOTween, and per-channel update callbacks copy them into RenderSettings, the light and the
 * materials. Lightmap blending runs separately: fades, flickers and BlendLightmaps only change
 * lightmapLerp and set shouldLerpLightmaps, and while that flag is on FixedUpdate pushes the value
 * into a shader float on the chosen renderers. The fades also pass lightmapLerp to
 * LerpSceneLightingSafe, so colors follow the blend.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Holoville.HOTween;

public class SceneLighting : MonoBehaviour {

	/// <summary>
	/// Actions ControlTweens applies to every tween with a given id; PAUSE and RESUME go through
	/// tweenPos.
	/// </summary>
	public enum TweenControlMethod { PLAY, PAUSE, RESUME, COMPLETE, KILL };

	/// <summary>
	/// Lighting presets; an empty array makes the methods that test Length return early, and
	/// currentStateID indexes it without a bounds check.
	/// </summary>
	public SceneLightingState[] sceneLightingStates;
	/// <summary>
	/// Index of the state whose Current fields the Update*Tween callbacks and the Lerp methods
	/// read; set by SetSceneLightingStart.
	/// </summary>
	public int currentStateID;
	
	public Light sceneLight;
	
	/// <summary>
	/// When set, shadowStrength follows 1 minus the lightmap lerp, e.g. lerp 0.25 gives shadow
	/// strength 0.75.
	/// </summary>
	public bool inverseStrength;
	
	public bool initOnStart = true;
	
	/// <summary>
	/// Renderers whose shared material color carries the diffuse channel; the first one's color is
	/// read as the diffuse start, and an empty array turns shouldUseDiffuse off in Start.
	/// </summary>
	public Renderer[] uniqueSceneMaterials;
	
	public bool shouldUseDiffuse = true;
	
	/// <summary>
	/// Optional lights cross-faded by the fade coroutines: fadeInLight rises to fadeInLightLevel on
	/// FadeIn, fadeOutLight rises to fadeOutLightLevel on FadeOut.
	/// </summary>
	public Light fadeInLight;
	public Light fadeOutLight;
	
	public float fadeOutLightLevel;
	public float fadeInLightLevel;
	
	/// <summary>
	/// Endpoints of the material color lerp FixedUpdate applies at lightmapLerp when
	/// isGlobalDiffuseEnabled is set.
	/// </summary>
	public Color globalColorFrom = Color.black;
	public Color globalColorTo = Color.white;
	
	public bool isGlobalDiffuseEnabled;
		
	/// <summary>
	/// Blend amount written to lightShaderProperty; public so BlendLightmaps can tween it by name.
	/// FixedUpdate applies it only while shouldLerpLightmaps is true.
	/// </summary>
	public float lightmapLerp;
	/// <summary>
	/// Gate for FixedUpdate's shader writes; each coroutine sets it first and clears it 2 or 3
	/// seconds after its last change, so the final value keeps being applied for that time.
	/// </summary>
	bool shouldLerpLightmaps;
	
	/// <summary>
	/// Chooses the renderer set for the lightmap lerp: uniqueSceneMaterials when true,
	/// lightmapLerpRenderers otherwise.
	/// </summary>
	public bool lightmapLerpUniqueSceneMaterials;
	public Renderer[] lightmapLerpRenderers;
	
	public string lightShaderProperty = "_LightMapLerp";
	
	/// <summary>
	/// Color FlashLightning tweens ambient, fog and diffuse toward and back from.
	/// </summary>
	public Color lightningColor = new Color(0.80f, 0.85f, 0.88f, 1f);

	/// <summary>
	/// One tween position saved by PAUSE and replayed by RESUME in ControlTweens.
	/// </summary>
	float tweenPos;
	public SkinnedMeshRenderer[] skinnedMeshes;
	public Color skinnedMeshColor;
	
	void Start () {
		
		// Diffuse is disabled when there is no renderer to sample, because SetSceneLightingStart
		// reads uniqueSceneMaterials[0].
		if(uniqueSceneMaterials.Length < 1) {
			shouldUseDiffuse = false;
		}
		
		if(initOnStart) {
			SetLightMapLerp(0.25f);	
		}
		
	}
	
	/// <summary>
	/// Sets _Color on every shared material of each skinned mesh; shared materials are common to
	/// all renderers using them, so other meshes with the same material change too.
	/// </summary>
	public void UpdateSkinnedMeshColor() {
		foreach(SkinnedMeshRenderer curSkin in skinnedMeshes) {
			foreach(Material curMaterial in curSkin.sharedMaterials) {
				curMaterial.SetColor("_Color", skinnedMeshColor);
			}	
		}
	}

	/// <summary>
	/// Writes target at once, without waiting for FixedUpdate, to the first shared material of each
	/// renderer in the selected set, and stores it in lightmapLerp so a later fade in starts from
	/// it.
	/// </summary>
	public void SetLightMapLerp(float target) {
		
		lightmapLerp = target;
		
		if(lightmapLerpUniqueSceneMaterials) {
			
			foreach(Renderer curRenderer in uniqueSceneMaterials) {
			
				curRenderer.sharedMaterial.SetFloat(lightShaderProperty, target);
				Debug.Log("SetLightMapLerp: " + curRenderer.sharedMaterial.name + " target; " + target);
				
			}
			
			if(inverseStrength && sceneLight != null) {
				// Clamp01 keeps shadowStrength in range for targets outside 0 to 1.
				sceneLight.shadowStrength = Mathf.Clamp01(1f-target);
			}
			
		} else {
		
			foreach(Renderer curRenderer in lightmapLerpRenderers) {
			
				curRenderer.sharedMaterial.SetFloat(lightShaderProperty, target);
				
			}
			
			if(inverseStrength && sceneLight != null) {
				sceneLight.shadowStrength = Mathf.Clamp01(1f-target);
			}
			
		}
		
	}
	
	/// <summary>
	/// Records the live scene values as both Start and Current for each active channel, so a
	/// following tween or lerp begins from what is on screen.
	/// </summary>
	public void SetSceneLightingStart(int stateID) {
				
		// currentStateID changes even when the array is empty, before the early return.
		currentStateID = stateID;
		
		if(sceneLightingStates.Length == 0) {
			return;
		}
		
		// A running lightning flash is forced to its end first, so the snapshot below reads
		// settled values rather than a mid-flash color.
		if(HOTween.IsTweening("Lightning")) {
			ControlTweens("Lightning", TweenControlMethod.COMPLETE);
		}
		
		if(sceneLightingStates[currentStateID].ambientColorActive) sceneLightingStates[currentStateID].ambientColorStart = RenderSettings.ambientLight;
		if(sceneLightingStates[currentStateID].fogColorActive) sceneLightingStates[currentStateID].fogColorStart = RenderSettings.fogColor;
		if(sceneLightingStates[currentStateID].fogDensityActive) sceneLightingStates[currentStateID].fogDensityStart = RenderSettings.fogDensity;
		if(sceneLightingStates[currentStateID].fogLinearActive) sceneLightingStates[currentStateID].fogLinearEndStart = RenderSettings.fogEndDistance;
		// The light color is sampled only when a light is assigned, but Current is still copied
		// from Start below whenever lightColorActive is set.
		if(sceneLight != null && sceneLightingStates[currentStateID].lightColorActive) sceneLightingStates[currentStateID].lightColorStart = sceneLight.color;
		if(shouldUseDiffuse && sceneLightingStates[currentStateID].diffuseColorActive) sceneLightingStates[currentStateID].diffuseColorStart = uniqueSceneMaterials[0].sharedMaterial.color;
		
		if(sceneLightingStates[currentStateID].ambientColorActive) sceneLightingStates[currentStateID].ambientColorCurrent = sceneLightingStates[currentStateID].ambientColorStart;
		if(sceneLightingStates[currentStateID].fogColorActive) sceneLightingStates[currentStateID].fogColorCurrent = sceneLightingStates[currentStateID].fogColorStart;
		if(sceneLightingStates[currentStateID].fogDensityActive) sceneLightingStates[currentStateID].fogDensityCurrent = sceneLightingStates[currentStateID].fogDensityStart;
		if(sceneLightingStates[currentStateID].fogLinearActive) sceneLightingStates[currentStateID].fogLinearEndCurrent = sceneLightingStates[currentStateID].fogLinearEndStart;
		if(sceneLightingStates[currentStateID].lightColorActive) sceneLightingStates[currentStateID].lightColorCurrent = sceneLightingStates[currentStateID].lightColorStart;
		if(shouldUseDiffuse && sceneLightingStates[currentStateID].diffuseColorActive) sceneLightingStates[currentStateID].diffuseColorCurrent = sceneLightingStates[currentStateID].diffuseColorStart;
		
	}
	
	/// <summary>
	/// While shouldLerpLightmaps is set, reapplies lightmapLerp every physics step to all shared
	/// materials of the chosen renderers; this is how the coroutines and the BlendLightmaps tween
	/// take effect, since they only change the field.
	/// </summary>
	void FixedUpdate() {
	
		if(shouldLerpLightmaps) {
		
			if(lightmapLerpUniqueSceneMaterials) {
				
				foreach(Renderer curRenderer in uniqueSceneMaterials) {
				
					foreach(Material curMaterial in curRenderer.sharedMaterials) {
						curMaterial.SetFloat(lightShaderProperty, lightmapLerp);
						// The material color tracks the same lerp, e.g. 0.5 between the default
						// black and white gives mid grey.
						if(isGlobalDiffuseEnabled) {
							curMaterial.color = Color.Lerp(globalColorFrom, globalColorTo, lightmapLerp);
						}
					}	
					
				}
				
				if(inverseStrength && sceneLight != null) {
					sceneLight.shadowStrength = Mathf.Clamp01(1f-lightmapLerp);
				}
				
			} else {
			
				foreach(Renderer curRenderer in lightmapLerpRenderers) {
				
					foreach(Material curMaterial in curRenderer.sharedMaterials) {
						curMaterial.SetFloat(lightShaderProperty, lightmapLerp);
						if(isGlobalDiffuseEnabled) {
							curMaterial.color = Color.Lerp(globalColorFrom, globalColorTo, lightmapLerp);
						}
					}
					
				}
				
				if(inverseStrength && sceneLight != null) {
					sceneLight.shadowStrength = Mathf.Clamp01(1f-lightmapLerp);
				}
				
			}
		
		}
	
	}
	
	/// <summary>
	/// Each Update*Tween callback runs on every tween update and copies one Current channel of the
	/// state at currentStateID into the scene, skipping inactive channels; AnimateToState sets that
	/// index first, so it matches the tweened state.
	/// </summary>
	public void UpdateAmbientColorTween() {
		if(sceneLightingStates[currentStateID].ambientColorActive) {
			RenderSettings.ambientLight = sceneLightingStates[currentStateID].ambientColorCurrent;
		}
	}
	
	public void UpdateFogColorTween() {
		if(sceneLightingStates[currentStateID].fogColorActive) {
			RenderSettings.fogColor = sceneLightingStates[currentStateID].fogColorCurrent;
		}
	}
	
	public void UpdateFogDensityTween() {
		if(sceneLightingStates[currentStateID].fogDensityActive) {
			RenderSettings.fogDensity = sceneLightingStates[currentStateID].fogDensityCurrent;
		}
	}
	
	public void UpdateFogLinearEndTween() {
		if(sceneLightingStates[currentStateID].fogLinearActive) {
			RenderSettings.fogEndDistance = sceneLightingStates[currentStateID].fogLinearEndCurrent;
		}
	}
	
	public void UpdateLightColorTween() {
		if(sceneLightingStates[currentStateID].lightColorActive) {
			sceneLight.color = sceneLightingStates[currentStateID].lightColorCurrent;
		}
	}
	
	public void UpdateDiffuseColorTween() {
		if(sceneLightingStates[currentStateID].diffuseColorActive) {
			foreach(Renderer curRenderer in uniqueSceneMaterials) {
				curRenderer.sharedMaterial.color = sceneLightingStates[currentStateID].diffuseColorCurrent;
			}
		}
	}
	
	/// <summary>
	/// Snapshots the scene via SetSceneLightingStart, then starts one tween per active channel over
	/// stateLength seconds, each easing a Current field toward its Target with that state's curve.
	/// </summary>
	public void AnimateToState(int stateID) {
		
		SetSceneLightingStart(stateID);
		
		if(sceneLightingStates.Length == 0) {
			return;
		}
		
		TweenParms tp;
		
		// Prop finds the field by name on the state object, so these strings must match
		// SceneLightingState's fields; the shared id SceneLighting lets FlashLightning and
		// ControlTweens address all of them together.
		if(sceneLightingStates[stateID].ambientColorActive) {
			tp = new TweenParms().Id("SceneLighting")
			.Prop("ambientColorCurrent", sceneLightingStates[stateID].ambientColorTarget)
			.Ease(sceneLightingStates[stateID].ambientColorCurve)
			.OnUpdate(UpdateAmbientColorTween);
			HOTween.To(sceneLightingStates[stateID], sceneLightingStates[stateID].stateLength, tp);
		}
		
		if(sceneLightingStates[stateID].fogColorActive) {
			tp = new TweenParms().Id("SceneLighting")
			.Prop("fogColorCurrent", sceneLightingStates[stateID].fogColorTarget)
			.Ease(sceneLightingStates[stateID].fogColorCurve)
			.OnUpdate(UpdateFogColorTween);
			HOTween.To(sceneLightingStates[stateID], sceneLightingStates[stateID].stateLength, tp);
		}
		
		if(sceneLightingStates[stateID].fogDensityActive) {
			tp = new TweenParms().Id("SceneLighting")
			.Prop("fogDensityCurrent", sceneLightingStates[stateID].fogDensityTarget)
			.Ease(sceneLightingStates[stateID].fogDensityCurve)
			.OnUpdate(UpdateFogDensityTween);
			HOTween.To(sceneLightingStates[stateID], sceneLightingStates[stateID].stateLength, tp);
		}
		
		if(sceneLightingStates[stateID].fogLinearActive) {
			tp = new TweenParms().Id("SceneLighting")
			.Prop("fogLinearEndCurrent", sceneLightingStates[stateID].fogLinearEndTarget)
			.Ease(sceneLightingStates[stateID].fogLinearEndCurve)
			.OnUpdate(UpdateFogLinearEndTween);
			HOTween.To(sceneLightingStates[stateID], sceneLightingStates[stateID].stateLength, tp);
		}
		
		if(sceneLightingStates[stateID].lightColorActive) {
			tp = new TweenParms().Id("SceneLighting")
			.Prop("lightColorCurrent", sceneLightingStates[stateID].lightColorTarget)
			.Ease(sceneLightingStates[stateID].lightColorCurve)
			.OnUpdate(UpdateLightColorTween);
			HOTween.To(sceneLightingStates[stateID], sceneLightingStates[stateID].stateLength, tp);
		}
		
		// This tween starts whenever shouldUseDiffuse is set; UpdateDiffuseColorTween writes to
		// materials only when diffuseColorActive is true.
		if(shouldUseDiffuse) {
			tp = new TweenParms().Id("SceneLighting")
			.Prop("diffuseColorCurrent", sceneLightingStates[stateID].diffuseColorTarget)
			.Ease(sceneLightingStates[stateID].diffuseColorCurve)
			.OnUpdate(UpdateDiffuseColorTween);
			HOTween.To(sceneLightingStates[stateID], sceneLightingStates[stateID].stateLength, tp);
		}
		
	}
	
	/// <summary>
	/// Sets every channel of the current state from lerpValue with no tween: each curve maps
	/// lerpValue to a weight, e.g. a linear curve at 0.5 lands halfway between Start and Target.
	/// All channels are written, active or not.
	/// </summary>
	public void LerpSceneLighting(float lerpValue) {
		
		if(sceneLightingStates.Length == 0) {
			return;
		}
		
		SceneLightingState state = sceneLightingStates[currentStateID];
		
		state.ambientColorCurrent = Color.Lerp(state.ambientColorStart, state.ambientColorTarget, state.ambientColorCurve.Evaluate(lerpValue));
		state.fogColorCurrent = Color.Lerp(state.fogColorStart, state.fogColorTarget, state.fogColorCurve.Evaluate(lerpValue));
		state.fogDensityCurrent = Mathf.Lerp(state.fogDensityStart, state.fogDensityTarget, state.fogDensityCurve.Evaluate(lerpValue));
		state.fogLinearEndCurrent = Mathf.Lerp(state.fogLinearEndStart, state.fogLinearEndTarget, state.fogLinearEndCurve.Evaluate(lerpValue));
		state.lightColorCurrent = Color.Lerp(state.lightColorStart, state.lightColorTarget, state.lightColorCurve.Evaluate(lerpValue));
		
		if(shouldUseDiffuse) {
			state.diffuseColorCurrent = Color.Lerp(state.diffuseColorStart, state.diffuseColorTarget, state.diffuseColorCurve.Evaluate(lerpValue));
		}
		
		RenderSettings.ambientLight = state.ambientColorCurrent;
		RenderSettings.fogColor = state.fogColorCurrent;
		RenderSettings.fogDensity = state.fogDensityCurrent;
		RenderSettings.fogEndDistance = state.fogLinearEndCurrent;
		sceneLight.color = state.lightColorCurrent;
		// Diffuse goes out even when shouldUseDiffuse is false, using whatever diffuseColorCurrent
		// already holds.
		foreach(Renderer curRenderer in uniqueSceneMaterials) {
			curRenderer.sharedMaterial.color = state.diffuseColorCurrent;
		}
		
	}
	
	//If we need to edit the above so that we only change things that are tweening
	//That is why we have seprated this out
	//To make it a safer function to call other times
	public void LerpSceneLightingSafe(float lerpValue) {
	
		if(sceneLightingStates.Length == 0) {
			return;
		}
		
		// Only channels whose Active flag is set are computed and written, plus diffuse when
		// shouldUseDiffuse is true; the fades pass lightmapLerp here so colors move with the
		// lightmap blend.
		SceneLightingState state = sceneLightingStates[currentStateID];
		
		if(state.ambientColorActive) {
			state.ambientColorCurrent = Color.Lerp(state.ambientColorStart, state.ambientColorTarget, state.ambientColorCurve.Evaluate(lerpValue));
		}
		
		if(state.fogColorActive) {
			state.fogColorCurrent = Color.Lerp(state.fogColorStart, state.fogColorTarget, state.fogColorCurve.Evaluate(lerpValue));
		}
		
		if(state.fogDensityActive) {
			state.fogDensityCurrent = Mathf.Lerp(state.fogDensityStart, state.fogDensityTarget, state.fogDensityCurve.Evaluate(lerpValue));
		}
		
		if(state.fogLinearActive) {
			state.fogLinearEndCurrent = Mathf.Lerp(state.fogLinearEndStart, state.fogLinearEndTarget, state.fogLinearEndCurve.Evaluate(lerpValue));
		}
		
		if(state.lightColorActive) {
			state.lightColorCurrent = Color.Lerp(state.lightColorStart, state.lightColorTarget, state.lightColorCurve.Evaluate(lerpValue));
		}
		
		if(shouldUseDiffuse) {
			state.diffuseColorCurrent = Color.Lerp(state.diffuseColorStart, state.diffuseColorTarget, state.diffuseColorCurve.Evaluate(lerpValue));
		}
		
		if(state.ambientColorActive) {
			RenderSettings.ambientLight = state.ambientColorCurrent;
		}
		
		if(state.fogColorActive) {
			RenderSettings.fogColor = state.fogColorCurrent;
		}
		
		if(state.fogDensityActive) {
			RenderSettings.fogDensity = state.fogDensityCurrent;
		}
		
		if(state.fogLinearActive) {
			RenderSettings.fogEndDistance = state.fogLinearEndCurrent;
		}
		
		if(state.lightColorActive) {
			sceneLight.color = state.lightColorCurrent;
		}
		
		if(shouldUseDiffuse) {
			foreach(Renderer curRenderer in uniqueSceneMaterials) {
				curRenderer.sharedMaterial.color = state.diffuseColorCurrent;
			}
		}
		
	}
	
	/// <summary>
	/// PLAY, COMPLETE and KILL use HOTween's id-wide calls; PAUSE and RESUME walk the tween list so
	/// a position can be saved and restored.
	/// </summary>
	public void ControlTweens(string id, TweenControlMethod method) {

		if(method == TweenControlMethod.PLAY) {
			HOTween.Play(id);
		}
		
		if(method == TweenControlMethod.PAUSE || method == TweenControlMethod.RESUME) {

			List<IHOTweenComponent> tweens = HOTween.GetTweensById(id, false); //Get All Tweens By Id
			
			foreach(IHOTweenComponent tween in tweens) {
				
				if(method == TweenControlMethod.PAUSE) {
					tween.Pause();
					// tweenPos is overwritten per tween, so after pausing several it holds the
					// last one's position and RESUME sends every tween with the id there.
					tweenPos = tween.position;
				} else if(method == TweenControlMethod.RESUME) {
					tween.GoToAndPlay(tweenPos);
				}
				
			}
		
		}
		
		if(method == TweenControlMethod.COMPLETE) {
			HOTween.Complete(id);
		}
		
		if(method == TweenControlMethod.KILL) {
			HOTween.Kill(id);
		}
		
	}

	/// <summary>
	/// Flashes ambient, fog and, if enabled, diffuse toward lightningColor and back over length
	/// seconds: a two-loop yoyo runs length/2 each way, e.g. length 0.4 gives 0.2 s out and 0.2 s
	/// back. Running state tweens are paused first because they animate the same Current fields.
	/// </summary>
	public void FlashLightning(float length) {
		
		float flashLength = length*0.5f;
				
		bool resumeIt = HOTween.IsTweening("SceneLighting");
		if(resumeIt) {
			ControlTweens("SceneLighting", TweenControlMethod.PAUSE);	
		}
		
		TweenParms tp = new TweenParms().Id("Lightning")
			.Prop("ambientColorCurrent", lightningColor)
			.Ease(EaseType.Linear)
			.Loops(2, LoopType.Yoyo)
			.OnUpdate(UpdateAmbientColorTween);
		HOTween.To(sceneLightingStates[currentStateID], flashLength, tp);
		
		tp = new TweenParms().Id("Lightning")
			.Prop("fogColorCurrent", lightningColor)
			.Ease(EaseType.Linear)
			.Loops(2, LoopType.Yoyo)
			.OnUpdate(UpdateFogColorTween);
		HOTween.To(sceneLightingStates[currentStateID], flashLength, tp);
		
		if(shouldUseDiffuse) {
			tp = new TweenParms().Id("Lightning")
				.Prop("diffuseColorCurrent", lightningColor)
				.Ease(EaseType.Linear)
				.Loops(2, LoopType.Yoyo)
				.OnUpdate(UpdateDiffuseColorTween);
			HOTween.To(sceneLightingStates[currentStateID], flashLength, tp);
		}
		
		if(resumeIt) {
			// Resumes the paused state tweens 0.01 s after the flash's full length, once it has
			// finished.
			Invoke("ResumeLighting", length+0.01f);
		}
		
	}
	
	public void FadeIn() {
		FadeIn(1f);
	}
	
	public void FadeIn(float duration) {
		
		// Stopping both by name keeps a new fade in from running against an unfinished fade;
		// string StopCoroutine only affects coroutines started by name, as here.
		StopCoroutine("doFadeOut");
		StopCoroutine("doFadeIn");
		StartCoroutine("doFadeIn", duration);
		
	}
	
	public void FadeOut() {
		FadeOut(1f);
	}
	
	public void FadeOut(float duration) {
		
		// Only an earlier doFadeOut is stopped; a running doFadeIn continues alongside and both
		// write lightmapLerp.
		StopCoroutine("doFadeOut");
		StartCoroutine("doFadeOut", duration);
		
	}
	
	/// <summary>
	/// Raises lightmapLerp from its current value to 1 over duration seconds while fading
	/// fadeInLight up and fadeOutLight down. t grows by deltaTime/duration per frame, e.g. duration
	/// 2 at 60 fps adds about 0.0083, about 120 frames.
	/// </summary>
	IEnumerator doFadeIn(float duration) {
		
		float startLerp = lightmapLerp;
		
		// A missing light counts as intensity 0 so the lerps below still have a start.
		float fadeInLightFrom = fadeInLight ? fadeInLight.intensity : 0f;
		float fadeInLightTo = fadeInLightLevel;
		
		float fadeOutLightFrom = fadeOutLight ? fadeOutLight.intensity : 0f;
		float fadeOutLightTo = 0f;
		
		float t = 0f;
				
		shouldLerpLightmaps = true;
		
		if(fadeInLight) {
			fadeInLight.enabled = true;
		}
		if(fadeOutLight) {
			fadeOutLight.enabled = true;
		}
		
		// t can pass 1 on the last frame, but Mathf.Lerp clamps it, so values land exactly on
		// their targets.
		while(t < 1f) {
			
			t += Time.deltaTime*(1f/duration);
			
			lightmapLerp = Mathf.Lerp(startLerp, 1f, t);
			
			LerpSceneLightingSafe(lightmapLerp);
			
			if(fadeInLight) {
				fadeInLight.intensity = Mathf.Lerp(fadeInLightFrom, fadeInLightTo, t);
			}
			
			if(fadeOutLight) {
				fadeOutLight.intensity = Mathf.Lerp(fadeOutLightFrom, fadeOutLightTo, t);
			}
			
			Debug.Log("Lerping Fade In: " + lightmapLerp);
			
			yield return null;
			
		}
		
		if(fadeOutLight) {
			fadeOutLight.enabled = false;
		}
		
		// The wait keeps FixedUpdate applying the final lerp for two seconds before writes stop.
		yield return new WaitForSeconds(2f);
		
		shouldLerpLightmaps = false;
		
	}
	
	/// <summary>
	/// Lowers lightmapLerp from 1 to 0 over duration seconds while fading fadeInLight down;
	/// fadeOutLight is held until halfway, then raised to fadeOutLightLevel over the remaining
	/// half.
	/// </summary>
	IEnumerator doFadeOut(float duration) {
		
		// Starts from 1, not the current lightmapLerp, so a fade out begun mid-blend jumps to full
		// first.
		float startLerp = 1f;
		
		float fadeInLightFrom = fadeInLight ? fadeInLight.intensity : 0f;
		float fadeInLightTo = 0f;
		
		float fadeOutLightFrom = 0f;
		float fadeOutLightTo = fadeOutLightLevel;
		
		float t = 0f;
		float t2 = 0f;
				
		shouldLerpLightmaps = true;
		
		if(fadeInLight) {
			fadeInLight.enabled = true;
		}
		
		// The loop ends when either counter reaches 1; t2 runs twice as fast from halfway, so both
		// finish near the same frame, e.g. duration 2: t reaches 0.5 at 1 s, then t2 climbs 1 per
		// second.
		while(t < 1f && t2 < 1f) {
			
			// Values are applied before t advances, so the last frame stays short of 0; the lines
			// after the loop set exact end values.
			lightmapLerp = Mathf.Lerp(startLerp, 0f, t);
			
			LerpSceneLightingSafe(lightmapLerp);
			
			if(fadeInLight) {
				fadeInLight.intensity = Mathf.Lerp(fadeInLightFrom, fadeInLightTo, t);
			}
			
			if(t > 0.5f) {
				
				// A disabled light is set to 0 before being enabled so it does not flash at its
				// old intensity.
				if(fadeOutLight && !fadeOutLight.enabled) {
					fadeOutLight.intensity = fadeOutLightFrom;
				}
				
				if(fadeOutLight) {
					
					fadeOutLight.enabled = true;
					fadeOutLight.intensity = Mathf.Lerp(fadeOutLightFrom, fadeOutLightTo, t2);
				}
				
				t2 += Time.deltaTime*(1f/(duration/2f));
			}
			
			t += Time.deltaTime*(1f/duration);
			
			yield return null;
			
		}
		
		lightmapLerp = 0f;
		LerpSceneLightingSafe(lightmapLerp);
		if(fadeOutLight) {
			fadeOutLight.enabled = true;
			fadeOutLight.intensity = fadeOutLightTo;
		}
		
		if(fadeInLight) {
			fadeInLight.enabled = false;
		}
		
		yield return new WaitForSeconds(2f);
		
		shouldLerpLightmaps = false;
		
	}
	
	public void TurnOnDim() {
		TurnOnDim(1f);
	}
	
	public void TurnOnDim(float fadeTime) {

		// Starts without stopping any running lightmap coroutine.
		StartCoroutine("doTurnOnDim", fadeTime);

	}
	
	/// <summary>
	/// Resets lightmapLerp to 0, waits one frame, then raises it to about half over fadeTime
	/// seconds.
	/// </summary>
	IEnumerator doTurnOnDim(float fadeTime) {

		shouldLerpLightmaps = true;
		
		lightmapLerp = 0f;
		
		yield return null;
		
		float t = 0f;
		
		while(t < 1f) {
			
			t += Time.deltaTime/fadeTime;
			
			// Halving t caps the result near 0.5; t can overshoot 1 on the last frame, e.g. t 1.01
			// gives 0.505.
			lightmapLerp = t/2f;
			
			yield return null;
			
		}
		
		yield return new WaitForSeconds(2f);
		
		shouldLerpLightmaps = false;
		
	}
	
	public void FlickerOn() {
		
		// Stops the other lightmap coroutines so only the flicker writes lightmapLerp.
		StopCoroutine("doTurnOnDim");
		StopCoroutine("doFlickerOff");
		StopCoroutine("doFlickerOn");
		
		StartCoroutine("doFlickerOn");
		
	}
	
	/// <summary>
	/// Steps lightmapLerp through fixed values 20 ms apart before settling at 1; FixedUpdate
	/// applies them only on physics steps, so at Unity's default 0.02 s timestep each lasts about
	/// one step.
	/// </summary>
	IEnumerator doFlickerOn() {
		
		shouldLerpLightmaps = true;
		lightmapLerp = 0.7f;
		yield return new WaitForSeconds(0.02f);

		lightmapLerp = 0.5f;
		yield return new WaitForSeconds(0.02f);
		
		lightmapLerp = 0.80f;
		yield return new WaitForSeconds(0.02f);
		
		lightmapLerp = 0.60f;
		yield return new WaitForSeconds(0.02f);
		
		lightmapLerp = 1f;
		yield return new WaitForSeconds(2f);

		shouldLerpLightmaps = false;
		
	}
	
	public void FlickerOff() {
		
		StopCoroutine("doTurnOnDim");
		StopCoroutine("doFlickerOn");
		StopCoroutine("doFlickerOff");
		
		StartCoroutine("doFlickerOff");
		
	}
	
	/// <summary>
	/// Drops lightmapLerp straight to 0.1 with no ramp and keeps it applied for three seconds.
	/// </summary>
	IEnumerator doFlickerOff() {
		
		shouldLerpLightmaps = true;
		lightmapLerp = 0.1f;
		yield return new WaitForSeconds(3f);
		
		shouldLerpLightmaps = false;
	}
	
	/// <summary>
	/// Called by the Invoke in FlashLightning, whose name string must match this method.
	/// </summary>
	public void ResumeLighting() {
		ControlTweens("SceneLighting", TweenControlMethod.RESUME);
	}
	
	public void BlendLightmaps(int blendTime) {
		BlendLightmaps((float)blendTime);
	}
	
	/// <summary>
	/// Tweens lightmapLerp linearly to the farther end over blendTime seconds: 0.5 or below goes to
	/// 1, above goes to 0, e.g. 0.3 to 1, 0.6 to 0. StopLightmapLerp on completion ends
	/// FixedUpdate's writes.
	/// </summary>
	public void BlendLightmaps(float blendTime) {
		
		Debug.Log("Blendin the lightmaps");
		
		shouldLerpLightmaps = true;
		
		TweenParms tp = new TweenParms();
		if(lightmapLerp <= 0.5f) {
			tp = new TweenParms().Prop("lightmapLerp", 1f).Ease(EaseType.Linear).OnComplete(StopLightmapLerp);
		} else {
			tp = new TweenParms().Prop("lightmapLerp", 0f).Ease(EaseType.Linear).OnComplete(StopLightmapLerp);
		}
		
		// This tween has no id, so ControlTweens calls with SceneLighting or Lightning leave it
		// alone.
		HOTween.To(this, blendTime, tp);
		
	}
	
	public void StartLightmapLerp() {
		shouldLerpLightmaps = true;
	}
	
	public void StopLightmapLerp() {
		shouldLerpLightmaps = false;
	}

	/// <summary>
	/// Restores state 0's targets and a lerp of 0 when play ends; edits through sharedMaterial
	/// change the material assets themselves, so the editor would otherwise keep the last runtime
	/// colors and blend.
	/// </summary>
	void OnApplicationQuit() {
		
		if(sceneLightingStates.Length > 0) {
		
			RenderSettings.ambientLight = sceneLightingStates[0].ambientColorTarget;
			RenderSettings.fogColor = sceneLightingStates[0].fogColorTarget;
			RenderSettings.fogDensity = sceneLightingStates[0].fogDensityTarget;
			RenderSettings.fogEndDistance = sceneLightingStates[0].fogLinearEndTarget;
			if(sceneLight) {
				sceneLight.color = sceneLightingStates[0].lightColorTarget;
			}
			foreach(Renderer curRenderer in uniqueSceneMaterials) {
				curRenderer.sharedMaterial.color = sceneLightingStates[0].diffuseColorTarget;
			}
		
		}
		
		// lightmapLerpRenderers is reset whenever assigned, regardless of
		// lightmapLerpUniqueSceneMaterials; uniqueSceneMaterials gets its shader float reset only
		// when that flag is set.
		if(lightmapLerpRenderers != null) {
			foreach(Renderer curRenderer in lightmapLerpRenderers) {
			
				foreach(Material curMaterial in curRenderer.sharedMaterials) {
					curMaterial.SetFloat(lightShaderProperty, 0f);
				}
				
			}
			
			if(inverseStrength && sceneLight != null) {
				sceneLight.shadowStrength = 1f;
			}
		}
		
		if(lightmapLerpUniqueSceneMaterials) {
			foreach(Renderer curRenderer in uniqueSceneMaterials) {
				foreach(Material curMaterial in curRenderer.sharedMaterials) {
					curMaterial.SetFloat(lightShaderProperty, 0f);
				}
			}
		}
	}
	
}
