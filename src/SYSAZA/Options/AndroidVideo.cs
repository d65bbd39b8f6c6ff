using UnityEngine;
using SYSAZA.Menu;

namespace SYSAZA.Options
{
	// Video settings of phones and tablets: no bloom or sunshine, lighter defaults, the ANDROID shader keyword.
	public class AndroidVideo : Video
	{
		protected override void Load ()
		{
			_fullScreen = true;
			_showShadows = ConvertIntToBool (PlayerPrefs.GetInt ("Shadows", 0));
			_quality = PlayerPrefs.GetInt ("Quality", 1);
			_aa = PlayerPrefs.GetInt ("AntiAliasing", 0);
			_resolution = _resolutions.Length - 1;
			_vSyncCount = false;
		}

		protected override void ApplyBloomAndSunshineSettings ()
		{
			SetBloom (false);
			SetSunshine (false);
			SetSunshineCamera (false);
		}

		protected override void SetShaderKeywords ()
		{
			Shader.EnableKeyword ("ANDROID");
			Shader.DisableKeyword ("PC");
			Shader.DisableKeyword ("OUYA");
		}
	}
}
