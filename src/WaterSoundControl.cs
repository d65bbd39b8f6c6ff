using UnityEngine;
using System.Collections;
#if MULTIPLATFORM
using CnControls;
#endif

public class WaterSoundControl : MonoBehaviour
{
	public float transitionThreshold=0.1f;
	public float transitionTime=1.0f;
	public float surfaceMaxHeight=10.0f;
	public float underMaxDepth=10.0f;
	private bool aboveWater=true;
    public AudioLowPassFilter underwaterLP;
    public AudioHighPassFilter bodyHP;
    public AudioHighPassFilter surfaceHP;
	public AudioLowPassFilter surfaceLP;
	public ManagedSound[] surfaceSounds;
	public ManagedSound[] underWaterSounds;
	public ManagedSound surfaceWater;
	public ManagedSound goDown;
	public ManagedSound comeUp;
	public Transform waterPlane;
	public ReverbZoneController reverbController;
	
	private float waterLevel;
	private Transform mainCamera;
	private bool transitioning;
	private float transitionTimer;
	private bool muteGoDown=false;
	private bool monitorCameraHeight=false;

	void Start()
	{
		waterLevel = waterPlane.position.y;
		mainCamera = Camera.main.transform;
		
		Invoke("MonitorCameraHeight",2.0f);
	}
	
	void MonitorCameraHeight()
	{
		monitorCameraHeight=true;
	}
	
	void Update()
	{
		if(monitorCameraHeight)
		{
			if(transitionTimer>0.0f)
			{
				transitionTimer-=Time.deltaTime;
			}
			else if(transitioning)
			{
				transitioning=false;
			}
			
			float cameraHeight = mainCamera.position.y;
			
			float heightDiff=cameraHeight-waterLevel;

			if(Mathf.Abs(heightDiff)<=transitionThreshold && !transitioning)
			{
				if(aboveWater)
				{
					// Go Down
					GoDown();
					transitioning=true;
				}
				else
				{
					// Come Up
					ComeUp();
					transitioning=true;
				}
			}
			else if(!transitioning)
			{
				if(cameraHeight>waterLevel && !aboveWater && !comeUp.source.isPlaying)
				{
					ComeUp();
					aboveWater=true;
					transitioning=true;
				}
				else if(cameraHeight<waterLevel && aboveWater && !goDown.source.isPlaying)
				{
					GoDown();
					transitioning=true;
				}
			}
			
			// handle dynamic hi-passing
			if(aboveWater && heightDiff>0.0f)
			{
				// as we rise to the surface, low sounds get through from under
				float val=Mathf.Clamp01(heightDiff/surfaceMaxHeight);
				surfaceHP.cutoffFrequency=0.0f+(Mathf.Pow(val,2.0f)*2000.0f);
				
				// if higher than max, high pass harder
				if(heightDiff>surfaceMaxHeight)
				{
					surfaceHP.cutoffFrequency*=1.0f+((heightDiff-surfaceMaxHeight)/(surfaceMaxHeight*5.0f))*10.0f;
				}
			}

			if(underwaterLP!=null && !aboveWater && heightDiff<=0.0f)
			{
				surfaceLP.cutoffFrequency=6500.0f-(Mathf.Pow(Mathf.Clamp((Mathf.Abs(heightDiff)/underMaxDepth),0.0f,1.0f),0.5f))*6400.0f;
				underwaterLP.cutoffFrequency=200.0f+(Mathf.Pow(1.0f-Mathf.Clamp((Mathf.Abs(heightDiff)/underMaxDepth),0.0f,1.0f),2.0f))*6500.0f;
				bodyHP.cutoffFrequency=(Mathf.Pow(1.0f-Mathf.Clamp((Mathf.Abs(heightDiff)/underMaxDepth),0.0f,1.0f),1.2f))*200.0f;
			}
		}
	}

	void GoDown()
	{
		if(transitioning) return;
		if(muteGoDown) return;
		
		transitionTimer=transitionTime;
		goDown.Play();
		
		StopCoroutine("SurfaceSoundsUp");
		StopCoroutine("SurfaceSoundsDown");
		StartCoroutine(SurfaceSoundsDown(transitionTime));
				
		StopCoroutine("DoGoDownSounds");
		StopCoroutine("DoGoUpSounds");
		StartCoroutine("DoGoDownSounds");
		
		if(reverbController!=null)
		{
			reverbController.ToggleReverb(true);
		}
		
		StartCoroutine(TimeoutTransition());
	}
	
	IEnumerator DoGoDownSounds()
	{
		float t=0.0f;
		float val=0.0f;
		
		while(t<=transitionTime)
		{
			t+=Time.deltaTime;
			val=Mathf.Lerp(0.0f,1.0f,t/transitionTime);
			foreach(ManagedSound ss in surfaceSounds)
			{
				ss.externalVolumeFactor=1.0f-val;
			}
			foreach(ManagedSound uws in underWaterSounds)
			{
				uws.externalVolumeFactor=val;
			}
			yield return 0;
		}
	}
	
	IEnumerator DoGoUpSounds()
	{
		float t=0.0f;
		float val=0.0f;
		
		while(t<=transitionTime)
		{
			t+=Time.deltaTime;
			val=Mathf.Lerp(0.0f,1.0f,t/transitionTime);
			foreach(ManagedSound ss in surfaceSounds)
			{
				ss.externalVolumeFactor=val;
			}
			foreach(ManagedSound uws in underWaterSounds)
			{
				uws.externalVolumeFactor=1.0f-val;
			}
			yield return 0;
		}
	}

	public void GoDownAtStart()
	{
		Debug.Log("we're going under at start!!!");
		aboveWater=false;
		
		StopCoroutine("SurfaceSoundsUp");
		StopCoroutine("SurfaceSoundsDown");
		StartCoroutine("SurfaceSoundsDown",0.01f);
		foreach(ManagedSound ss in surfaceSounds)
		{
			if(ss!=surfaceWater && ss.gameObject.activeInHierarchy)
			{
				ss.FadeOut(0.01f);
			}
		}
		
		foreach(ManagedSound uws in underWaterSounds)
		{
			uws.FadeIn(transitionTime);
		}
		
		
		if(reverbController!=null)
		{
			reverbController.ToggleReverb(true);
		}
		
		StartCoroutine(TimeoutTransition());
	}

	IEnumerator SurfaceSoundsDown(float time)
	{
		float t=0.0f;
		float start=surfaceSounds[0].externalVolumeFactor;
		while(t<time)
		{
			t+=Time.deltaTime;
			surfaceWater.externalVolumeFactor=Mathf.Lerp(start,0.3f,t/time);
			yield return 0;
		}
		
		aboveWater=false;
	}
	
	IEnumerator SurfaceSoundsUp(float time)
	{
		float t=0.0f;
		float start=surfaceSounds[0].externalVolumeFactor;
		while(t<time)
		{
			t+=Time.deltaTime;
			surfaceWater.externalVolumeFactor=Mathf.Lerp(start,1.0f,t/time);
			yield return 0;
		}
		
		aboveWater=true;
	}
	
	public void MuteGoDown()
	{
		muteGoDown=true;
	}
	
	public void UnmuteGoDown()
	{
		muteGoDown=false;
	}

	void ComeUp()
	{
		transitionTimer=transitionTime;
		comeUp.Play();
		
		StopCoroutine("SurfaceSoundsUp");
		StopCoroutine("SurfaceSoundsDown");
		StartCoroutine(SurfaceSoundsUp(transitionTime));
		
		StopCoroutine("DoGoDownSounds");
		StopCoroutine("DoGoUpSounds");
		StartCoroutine("DoGoUpSounds");
		
		if(reverbController!=null)
		{
			reverbController.ToggleReverb(false);
		}

		StartCoroutine(TimeoutTransition());
	}
	
	IEnumerator TimeoutTransition()
	{
		yield return new WaitForSeconds(transitionTime+1);
		
		transitioning=false;
	}
}
