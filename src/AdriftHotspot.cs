using System;
using AC;

// One entry of the Adrift director's hotspot table: the hotspots switched on when the player enters this one.
[Serializable]
public class AdriftHotspot
{
	public Hotspot hotspot;
	public Hotspot[] activeHotspotsOnEnter;
	public Cutscene cutscene;
}
