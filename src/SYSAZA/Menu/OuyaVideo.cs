/*
 * A video-settings variant that fixes full screen, resolution 1, no shadows and quality 1 on load,
 * forces bloom and sunshine off, and selects the OUYA shader keyword.
 */
using UnityEngine;
using SYSAZA.Options;

namespace SYSAZA.Menu
{
	public class OuyaVideo : AndroidVideo
	{
		protected override void Load()
		{
			_fullScreen = true;
			_resolution = 1;
			_showShadows = false;
			_quality = 1;

			Debug.Log ("OUYA TV: Video Settings");
		}
		
		protected override void ApplyBloomAndSunshineSettings()
		{
			SetBloom(false);
			SetSunshine(false);
			SetSunshineCamera(false);
		}
		
		public override void SetShadows (bool s)
		{
			// The requested value is ignored: shadows stay off and bloom and sunshine are switched
			// off again.
			ApplyBloomAndSunshineSettings();
		}
		
		protected override void SetShaderKeywords()
		{
			Shader.DisableKeyword("ANDROID");
			Shader.EnableKeyword("OUYA");
			Shader.DisableKeyword("PC");
			Debug.Log ("DISABLE SHADER KEYWORD ANDROID");
			Debug.Log ("ENABLE SHADER KEYWORD OUYA");
		}
	}	
}
