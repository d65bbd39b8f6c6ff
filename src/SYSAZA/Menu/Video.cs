/*
 * Init builds a short list of resolutions that match the desktop's aspect ratio, loads the saved
 * values from PlayerPrefs and applies them to the screen, quality settings, bloom and Sunshine
 * objects. Each setter changes both the field and the live setting, and Save writes every field
 * back. Anti-aliasing is stored as a sample count but exposed to callers as a 0/1/2 index.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;

namespace SYSAZA.Menu {
public class Video : OptionCategory {
	protected Resolution[] _resolutions;
	protected float _aspectRatio;
	protected bool _showShadows;
	protected bool _fullScreen;
	protected int _quality;
	protected int _resolution;
	protected int _aa;
	protected bool _vSyncCount;
	protected Sunshine _sunshine;
	protected SunshineCamera _sunshineCam;
	
	public override void Init() {
		// Must come before Load, which checks the saved resolution index against _resolutions.
		PopulateResolutions();
		Load();
		ApplySettings();
	}

	/// <summary>
	/// Unity's overloaded null check treats cached Sunshine references from an unloaded scene as
	/// null, so the setters look them up again.
	/// </summary>
	public void OnLevelWasLoaded() {
		ApplyBloomAndSunshineSettings();
	}

	protected virtual void PopulateResolutions() {
		_aspectRatio = GetNativeAspectRatio();
		List<Resolution> resolutions = GetAspectRatioAppropriateResolutions();
		_resolutions = LimitResolutionChoices(resolutions);
	}
	
	private List<Resolution> GetAspectRatioAppropriateResolutions() {
		List<Resolution> l = new List<Resolution>();
		// Keeps Unity's reported order; SetResolutionToNative takes the last entry as native.
		for (var r = 0; r < Screen.resolutions.Length; r++) {
			UnityEngine.Resolution res = Screen.resolutions[r];
			if (IsCorrectAspectRatio(res.width, res.height)) {
				l.Add(new Resolution(res.width, res.height));
			}
		}
		return l;
	}
	
	private bool IsCorrectAspectRatio(float width, float height) {
		// Float ratio with a small tolerance: 1920x1080 and 1280x720 both match a 16:9 desktop,
		// but 1366x768 does not.
		return Mathf.Approximately(_aspectRatio, width / height);
	}
	
	private Resolution[] LimitResolutionChoices(List<Resolution> r) {
		if (r.Count <= 3) {
			return r.ToArray();
		}
		// Keeps first, middle and last; with 7 entries these are indices 0, 4 (ceil of 3.5) and 6.
		return new Resolution[]{ r[0], r[Mathf.CeilToInt(r.Count/2f)], r[r.Count-1] };
	}
	
	protected override void Load() {
		int fsIn = PlayerPrefs.GetInt("FullScreen", 1);
		_fullScreen = ConvertIntToBool(fsIn);
		
		int shadIn = PlayerPrefs.GetInt("Shadows", 1);
		_showShadows = ConvertIntToBool(shadIn);		

		_quality = PlayerPrefs.GetInt("Quality", 2);
		
		_aa = PlayerPrefs.GetInt("AntiAliasing", 4);		
		
		_resolution = PlayerPrefs.GetInt("Resolution", -1);
		// A missing key (-1), or an index past the current list, falls back to the last entry.
		if (_resolution < 0 || _resolution >= _resolutions.Length) {
			SetResolutionToNative();
		}
		
		int vsyncCountIn = PlayerPrefs.GetInt("VSyncCount", 0);
		_vSyncCount = ConvertIntToBool(vsyncCountIn);	
	}
	
	private void SetResolutionToNative() {
		// With an empty list this gives -1, which SetResolution treats as keeping the native
		// resolution.
		_resolution = _resolutions.Length-1;
	}

	private float GetNativeAspectRatio() {
		UnityEngine.Resolution r = Screen.currentResolution;
		return (float)r.width/(float)r.height;		
	}
	
	protected override void ApplySettings() {
		// Full screen goes first because SetFullScreen also applies the loaded resolution.
		SetFullScreen(_fullScreen);
		SetShadows(_showShadows);						
		SetQuality(_quality);
		ApplyBloomAndSunshineSettings();						
		SetAntiAliasing(_aa);
		SetShaderKeywords();						
		SetVSyncCount(_vSyncCount);
	}
	
	protected virtual void ApplyBloomAndSunshineSettings() {
		SetBloom(true);						
		// Sunshine follows the shadows flag, while bloom is always on.
		SetSunshine(_showShadows);
		SetSunshineCamera(_showShadows);
	}	
	
	public void SetResolution(int value) {
		Debug.Log("SetResolution: "+value);
		_resolution = value;
		// Negative values leave the screen unchanged.
		if (_resolution > -1) {
			Resolution res = _resolutions[_resolution];
			Debug.Log("SET RESOLUTION: "+res.width+" : "+res.height);
			Screen.SetResolution(res.width, res.height, _fullScreen);
		} else {
			Debug.Log("KEEP NATIVE RESOLUTION");
		}
	}
	
	public Resolution[] GetResolutionChoices() {
		return _resolutions;	
	}
	
	public int GetResolution() {
		return _resolution;
	}
	
	public void SetQuality(int value) {
		Debug.Log("SetQuality: "+value);
		_quality = value;
		// Passing false defers expensive changes such as anti-aliasing, which ApplySettings then
		// sets separately.
		QualitySettings.SetQualityLevel(_quality, false);
	}
	
	public int GetQuality() {
		return _quality;
	}

	public void SetAntiAliasing(int value) {
		// Accepts either a UI index or a sample count: 1 or 4 gives 4x, 2 or 8 gives 8x, and
		// anything else turns it off. GetAntiAliasing maps back, so 8 returns 2.
		if (value == 1 || value == 4) {
			_aa = 4;
		} else if (value == 2 || value == 8) {
			_aa = 8;
		} else {
			_aa = 0;
		}
		Debug.Log("SetAntiAliasing: "+value);
		QualitySettings.antiAliasing = _aa;
	}
	
	protected virtual void SetShaderKeywords() {
		Shader.EnableKeyword("PC");
		Shader.DisableKeyword("ANDROID");
		Shader.DisableKeyword("OUYA");
		Debug.Log ("DISABLE SHADER KEYWORD ANDROID");
		Debug.Log ("DISABLE SHADER KEYWORD OUYA");
	}

	public int GetAntiAliasing() {
		if (_aa == 4) {
			return 1;
		} else if (_aa == 8) {
			return 2;
		} else {
			return 0;
		}
	}

	public void SetBloom(bool value) {
		if (Camera.main != null && Camera.main.GetComponent<Camera>() != null) {
			FastBloom b = Camera.main.GetComponent<Camera>().GetComponent<FastBloom>();
			if (b != null) {
				b.enabled = value;
				Debug.Log("BLOOOOM: "+value);
			}
		}
	}
	
	public void SetSunshine(bool sun) {
		if (_sunshine == null) {
			 _sunshine = GameObject.FindObjectOfType<Sunshine>();
		}
		if (_sunshine != null) {
			_sunshine.gameObject.SetActive(sun);
			Debug.Log ("SET SUNSHINE TO "+sun);
		}			
	}
	
	public void SetSunshineCamera(bool sun) {
		if (_sunshineCam == null) {
			_sunshineCam = GameObject.FindObjectOfType<SunshineCamera>();
		}
		if (_sunshineCam != null) {
			Debug.Log ("SET SUNSHINECAM TO "+sun);
			_sunshineCam.enabled = sun;
		}
	}

	public virtual void SetShadows(bool s) {
		Debug.Log("SetShadows: "+s);
		_showShadows = s;
		SetSunshineCamera(s);
		SetSunshine(s);
	}
	
	public bool GetShadows() { 
		return _showShadows;
	}

	public void SetFullScreen(bool f) {
		Debug.Log("SetFullScreen: "+f);
		_fullScreen = f;
		// Reapplies the current resolution so the new full-screen flag reaches the screen.
		SetResolution(_resolution);
	}

	public bool GetFullScreen() {
		return _fullScreen;
	}
	
	public void SetVSyncCount(bool value) {
		Debug.Log("SetVSyncCount: "+ConvertBoolToInt(value));
		_vSyncCount = value;	
		// true syncs every frame to one vertical blank; false turns vSync off.
		QualitySettings.vSyncCount = ConvertBoolToInt(value);
	}
	
	public bool GetVSyncCount() {
		return _vSyncCount;
	}

	public override void Save() {
		PlayerPrefs.SetInt("FullScreen", ConvertBoolToInt(_fullScreen));
		PlayerPrefs.SetInt("Shadows", ConvertBoolToInt(_showShadows));
		PlayerPrefs.SetInt("Quality", _quality);
		// Can be -1 when the list was empty; Load treats that as native.
		PlayerPrefs.SetInt("Resolution", _resolution);
		PlayerPrefs.SetInt("AntiAliasing", _aa);
		PlayerPrefs.SetInt("VSyncCount", ConvertBoolToInt(_vSyncCount));
		PlayerPrefs.Save();
	}
	}
}
