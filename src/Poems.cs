// The Dehydration story's poems; the declaration order is the order of the voice-over clips, so (int)poem is the clip index.
public enum Poems
{
	Hungry,
	HateThisChair,
	BounceHereWeGo,
	BoxDropScreamLouder,
	BounceLoveYourGiggle,
	ColorsThatHeal,
	TheOceanMaybe,
	WontStop,
	Shh,
	BounceHeWontStop,
	BoxDropIDontCatchIt
}
