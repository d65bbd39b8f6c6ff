/*
 * Drives two wind audio sources each frame from the windIntensity of the scene object named
 * WindMachine. The first source peaks at intensity 0.5 and fades toward 0 and 1, while the second
 * is silent up to 0.5 and rises to full at 1. Both start at zero volume, and each low-pass cutoff
 * drops as that source's volume rises. If no WindMachine object is found, volumes stay at zero.
 */
using UnityEngine;

public class WindSound : MonoBehaviour
{
	public AudioSource windSource1;
	public AudioSource windSource2;
	
	const float _lowFreq = 12000f;
	const float _highFreq = 600f;

	private WindMachine _windMachine;
	
	private ManagedSound _windSound1;
	private ManagedSound _windSound2;
	
	private AudioLowPassFilter _windSound1LowPass;
	private AudioLowPassFilter _windSound2LowPass;
		
	private float _windIntensity;
	private float _windVolume1;
	private float _windVolume2;

	void Start()
	{
		SetupWindMachine();
		SetupWindSource1();
		SetupWindSource2();
	}

	void SetupWindMachine()
	{
		GameObject ObjWindMachine = GameObject.Find("WindMachine");
		if (ObjWindMachine != null) 
		{
			_windMachine = ObjWindMachine.GetComponent<WindMachine>();
		}
	}

	void SetupWindSource1()
	{
		if(windSource1 == null) return;

		_windSound1LowPass=windSource1.gameObject.GetComponent<AudioLowPassFilter>();
		_windSound1 = windSource1.gameObject.GetComponent<ManagedSound>();
		_windSound1.externalVolumeFactor = 0.0f;
	}

	void SetupWindSource2()
	{
		if(windSource2 == null) return;

		_windSound2LowPass=windSource2.gameObject.GetComponent<AudioLowPassFilter>();
		_windSound2 = windSource2.gameObject.GetComponent<ManagedSound>();
		_windSound2.externalVolumeFactor = 0.0f;
	}

	void Update ()
	{
		if (_windMachine == null) return;
		
		_windIntensity = _windMachine.windIntensity;
		
		UpdateWind1Volume();
		UpdateWind2Volume();

	}
	
	void UpdateWind1Volume()
	{
		if (_windSound1 == null) return;

		// 0 - 0.5 -> 0 - 1
		if (_windIntensity <= 0.5f)
		{
			_windVolume1 = Mathf.Clamp(_windIntensity / 0.5f, 0.0f, 1.0f);
		} 
		// 0.5 - 1 -> 1 - 0 
		else 
		{
			_windVolume1 = Mathf.Clamp((1- _windIntensity) / 0.5f, 0.0f, 1.0f);
		}

		_windSound1.externalVolumeFactor = _windVolume1;

		if(_windSound1LowPass!=null)
		{
			// The cutoff stays at 12000 Hz until volume passes 0.5, then falls linearly: volume
			// 0.75 gives 0.25/0.5*12000 = 6000 Hz, and full volume clamps to 600 Hz.
			_windSound1LowPass.cutoffFrequency = Mathf.Clamp(((1-_windVolume1) / 0.5f) * _lowFreq,_highFreq,_lowFreq);
		}
	}
	
	void UpdateWind2Volume()
	{
		if(_windSound2 == null) return;

		// 0 - 0.5 -> 0
		if (_windIntensity <= 0.5f)
		{
			_windVolume2 = 0.0f;
		} 
		// 0.5 - 1 -> 0 - 1 
		else 
		{
			// At intensity 0.8 this gives 0.6, while the first source gets 0.4.
			_windVolume2 = Mathf.Clamp((_windIntensity - 0.5f) / 0.5f, 0.0f, 1.0f);
		}

		_windSound2.externalVolumeFactor = _windVolume2;

		if(_windSound2LowPass!=null)
		{	
			_windSound2LowPass.cutoffFrequency = Mathf.Clamp(((1-_windVolume2) / 0.5f) * _lowFreq,_highFreq,_lowFreq);
		}
	}
	
}
