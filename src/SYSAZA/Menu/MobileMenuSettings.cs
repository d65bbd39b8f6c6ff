/*
 * Holds mobile menu sizes; SetFontSize scales the first text found under an object, including
 * inactive ones, by the tablet factor when GameSettings reports a tablet, otherwise by the phone
 * factor.
 */
using UnityEngine;

namespace SYSAZA.Menu {
public static class MobileMenuSettings {
	public static float phoneFontScale = 1.6f;
	public static float tabletFontScale = 1.3f;
	public static int phoneButtonHeight = 140;
	public static int tabletButtonHeight = 120;
	public static int extraPhonePadding = 60;
	public static int extraTabletPadding = 40;
	
	public static void SetFontSize(GameObject ob) {					
		TMPro.TextMeshProUGUI t = ob.GetComponentInChildren<TMPro.TextMeshProUGUI>(true);
		// For example, size 30 becomes 48 on a phone.
		t.fontSize *= Singleton<GameSettings>.Instance && Singleton<GameSettings>.Instance.IsTablet()
			? tabletFontScale : phoneFontScale;			
	}
	
}
}
