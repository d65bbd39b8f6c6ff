using System;
using AC;

// One Dehydration hotspot's set-up: the spots shown on entering it and the cutscene it may run (may be null).
[Serializable]
public class DehydrationHotspot
{
	public Hotspot hotspot;
	public Hotspot[] activeHotspotsOnEnter;
	public Cutscene cutscene;
}
